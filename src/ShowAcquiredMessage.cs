/*
 * On each enable, localizes _text and _messageStatus and appends the localized _secondText after a
 * space when it is not empty. It then passes the result, with messageType, to the acquired message
 * manager registered in GameUtil.
 */
using UnityEngine;

public class ShowAcquiredMessage : MonoBehaviour {

    public AcquiredMessageManager.MessageType messageType;
    public bool _isOptional = false;
    public string _text = "Replace this text!";
    public string _messageStatus = "Global.AcquiredStatus.Acquired";
    public string _secondText = string.Empty;
    public float _fadeDelay = 9f;
	
	void OnEnable ()
    {
        var text = GameUtil.LocalizeText(_text);        
        var messageStatus = GameUtil.LocalizeText(_messageStatus);
        if (_secondText != string.Empty && _secondText != string.Empty)
        {
            text += " " + GameUtil.LocalizeText(_secondText);
        }
        GameUtil.AcquiredMessageManager.ShowMessage(messageType, text, messageStatus);        
	}
}
