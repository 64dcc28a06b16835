/*
 * On each enable, localizes _text and adds the localized _secondText on a new line when it is not
 * empty. It shows the result through the dynamic text manager as a non-optional message, with
 * _fadeDelay as its fade delay.
 */
using UnityEngine;

public class ShowDynamicText : MonoBehaviour {

    public string _text = "Replace this text!";
    public string _secondText = string.Empty;
    public float _fadeDelay = 3f;

    void OnEnable ()
    {

        var text = GameUtil.LocalizeText(_text);
        if (_secondText != string.Empty && _secondText != string.Empty)
        {
            text += "\n" + GameUtil.LocalizeText(_secondText);
        }


        GameUtil.DynamicTextManager.DisplayText(text, _fadeDelay);        
	}
}
