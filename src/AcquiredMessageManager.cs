using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Registers itself globally and shows "acquired" messages (a text and its status, e.g. "Dash" /
/// "Acquired"), built from a serialised entry per message type. One message shows at a time:
/// the entry's object stays active until its own sequence turns it off, and messages asked for
/// meanwhile wait their turn in the order they came.
/// </summary>
public class AcquiredMessageManager : MonoBehaviour
{
    public enum MessageType
    {
        ITEM = 0,
        PERK = 3,
    }

    [System.Serializable]
    public class AcquiredMessage
    {
        public MessageType _type;
        public TMP_Text _text;
        public TMP_Text _statusText;
        public GameObject _message;
    }

    private struct PendingMessage
    {
        public MessageType type;
        public string text;
        public string status;
    }

    // ------------
    // REFERENCES
    // ------------
    public AcquiredMessage[] _messages = new AcquiredMessage[0];

    private Queue<PendingMessage> _pendingMessages = new Queue<PendingMessage>();

    private void Awake()
    {
        GameUtil.AcquiredMessageManager = this;
    }

    private void OnDestroy()
    {
        if (GameUtil.AcquiredMessageManager == this)
        {
            GameUtil.AcquiredMessageManager = null;
        }
    }

    private void Update()
    {
        if (_pendingMessages.Count > 0 && IsMessageBeingDisplayed() == false)
        {
            PendingMessage next = _pendingMessages.Dequeue();
            Display(next.type, next.text, next.status);
        }
    }

    /// <summary>
    /// Shows the (already localized) text and status at once, or after the message on screen.
    /// The text may hold action keys ("$Jump$"), shown as the current controller's glyphs.
    /// </summary>
    public void ShowMessage(MessageType type, string text, string messageStatus)
    {
        if (IsMessageBeingDisplayed() || _pendingMessages.Count > 0)
        {
            _pendingMessages.Enqueue(new PendingMessage { type = type, text = text, status = messageStatus });
        }
        else
        {
            Display(type, text, messageStatus);
        }
    }

    public bool IsMessageBeingDisplayed()
    {
        foreach (AcquiredMessage message in _messages)
        {
            if (message != null && message._message != null && message._message.activeSelf)
            {
                return true;
            }
        }
        return false;
    }

    private AcquiredMessage GetMessage(MessageType type)
    {
        foreach (AcquiredMessage message in _messages)
        {
            if (message != null && message._type == type)
            {
                return message;
            }
        }
        // A type with no entry of its own uses the first entry.
        return _messages.Length > 0 ? _messages[0] : null;
    }

    private void Display(MessageType type, string text, string messageStatus)
    {
        AcquiredMessage message = GetMessage(type);
        if (message == null)
        {
            Debug.LogWarning("AcquiredMessageManager: no message entry for " + type);
            return;
        }

        if (message._text != null)
        {
            if (GameUtil.GlyphsManager != null)
            {
                GameUtil.GlyphsManager.SetLocalizedTextWithGlyph(text, message._text);
            }
            else
            {
                message._text.text = text;
            }
        }
        if (message._statusText != null)
        {
            message._statusText.text = messageStatus;
        }

        if (message._message != null)
        {
            // Off then on so the sequence under it starts again.
            message._message.SetActive(false);
            message._message.SetActive(true);
        }
    }
}
