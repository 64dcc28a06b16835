/*
 * On each enable, localizes _localizedKey and _messageStatus and appends the localized _secondText
 * on a new line when it is not empty. It then sends both, with messageType, to the acquired
 * message manager registered in GameUtil.
 */
using UnityEngine;

public class ShowAcquiredMessageFromLocalizedKey : MonoBehaviour
{
    public AcquiredMessageManager.MessageType messageType;
    public string _localizedKey = "INSERT KEY HERE";
    public string _messageStatus = "Global.AcquiredStatus.Acquired";
    public string _secondText = string.Empty;
    public float _fadeDelay = 9f;

    void OnEnable()
    {
        var text = GameUtil.LocalizeText(_localizedKey);
        var messageStatus = GameUtil.LocalizeText(_messageStatus);
        if (_secondText != string.Empty && _secondText != string.Empty)
        {
            text += "\n" + GameUtil.LocalizeText(_secondText);
        }
        GameUtil.AcquiredMessageManager.ShowMessage(messageType, text, messageStatus);
    }
}
