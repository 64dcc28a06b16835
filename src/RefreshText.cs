/*
 * Re-assigns the current text of the attached TextMesh on enable and whenever the component is
 * edited in the inspector. When there is no TextMesh, it uses the TextMeshPro instead.
 */
using UnityEngine;
using TMPro;

public class RefreshText : MonoBehaviour {

	void OnEnable () {
        RefreshTextMethod();
	}

    private void OnValidate()
    {
        RefreshTextMethod();
    }

    void RefreshTextMethod ()
    {
        var textMesh = GetComponent<TextMesh>();
        if (textMesh == null)
        {
            var textPro = GetComponent<TextMeshPro>();

            var text = textPro.text;
            // Sets a placeholder first, so the final assignment differs from the current value
            // instead of setting the same string.
            textPro.text = "...";
            textPro.text = text;
        }
        else
        {
            var text = textMesh.text;
            textMesh.text = "...";
            textMesh.text = text;
        }
    }
}
