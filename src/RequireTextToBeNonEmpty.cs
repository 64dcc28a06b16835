/*
 * Each frame, keeps the target object active only while the TextMeshPro text is not empty.
 */
using System;
using TMPro;
using UnityEngine;

public class RequireTextToBeNonEmpty : MonoBehaviour
{
    public TextMeshProUGUI _text;
    public GameObject _objectToToggle;

    private void Update()
    {
        _objectToToggle.SetActive(_text.text != String.Empty && _text.text != string.Empty);
    }
}
