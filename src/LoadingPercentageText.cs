/*
 * Every fixed step, writes the level loader's progression as a whole percentage in parentheses to
 * whichever text targets are assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LoadingPercentageText : MonoBehaviour {

    public UnityEngine.TextMesh _textMesh;
    public TMPro.TMP_Text _textMeshPro;

    private void FixedUpdate () {
        float progression = LevelLoader.GetInstance().progression;
        // Format "0" rounds, so 0.456 becomes "(46%)".
        string progressionText = "(" + (progression * 100).ToString("0") + "%)";

		if (_textMesh != null) 
		{
			_textMesh.text = progressionText;
		}

		if (_textMeshPro != null) 
		{
			_textMeshPro.text = progressionText;
		}
    }
}
