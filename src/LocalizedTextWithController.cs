/*
 * Shows localized text on a TextMesh, TextMeshProUGUI or UI Text on the same object and refreshes
 * it whenever the SmartLocalization language changes. Start finds those components, subscribes to
 * the change event, fills a controller-to-key dictionary from the serialized array and applies the
 * text once. After that, OnEnable reapplies the text and OnDestroy unsubscribes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmartLocalization;

public class LocalizedTextWithController : MonoBehaviour
{
	[Serializable]
	public class LocalizedKeyMap {

		public ControllerType _type;
		public string _key;
	}

	public enum ControllerType {
		KEYBOARD,
		JOYSTICK_PS4,
		JOYSTICK_XBOX,
		JOYSTICK_SWITCH,
	}

    public string _defaultKey = "INSERT_KEY_HERE";

    public LocalizedKeyMap[] localizedKeyMapping;
	/// <summary>
	/// Filled once in Start from localizedKeyMapping; Dictionary.Add throws if two entries share
	/// the same _type.
	/// </summary>
	private Dictionary<ControllerType, string> _localizedKeyMapping = new Dictionary<ControllerType, string>();


    protected TextMesh _textMesh;
    protected TMPro.TextMeshProUGUI _textMeshPro;
    protected UnityEngine.UI.Text _uiText;
    /// <summary>
    /// Set at the end of Start, so an OnEnable before the first Start does nothing and OnDestroy
    /// only removes a handler that was actually added.
    /// </summary>
    private bool _isInitialized = false;

    void Start()
    {
        _textMesh = this.GetComponent<TextMesh>();
        _uiText = this.GetComponent<UnityEngine.UI.Text>();
        _textMeshPro = this.GetComponent<TMPro.TextMeshProUGUI>();
        LanguageManager languageManager = LanguageManager.Instance;
        languageManager.OnChangeLanguage += OnChangeLanguage;

		foreach (LocalizedKeyMap localizedKeyMap in localizedKeyMapping) {
			_localizedKeyMapping.Add(localizedKeyMap._type, localizedKeyMap._key);
		}

        OnChangeLanguage(languageManager);
        _isInitialized = true;
    }

    void OnEnable()
    {
        if (_isInitialized)
        {
            OnChangeLanguage(LanguageManager.Instance);
        }
    }

    void OnDestroy()
    {
        if (LanguageManager.HasInstance && _isInitialized)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }

    protected virtual void OnChangeLanguage(LanguageManager languageManager)
    {
		String localizedKey;
		// Only the KEYBOARD entry is read here; a missing entry leaves localizedKey null, and null
		// or empty falls back to _defaultKey.
		_localizedKeyMapping.TryGetValue(ControllerType.KEYBOARD, out localizedKey);
		if (String.IsNullOrEmpty(localizedKey)) {
			localizedKey = _defaultKey;
		}

        // Each of the three text components that exists on the object receives the same localized
        // string.
        if (_textMeshPro != null)
        {
            _textMeshPro.text = String.Empty;
            _textMeshPro.text = GameUtil.LocalizeText(localizedKey);
        }

        if (_textMesh != null)
        {
            _textMesh.text = String.Empty;
            _textMesh.text = GameUtil.LocalizeText(localizedKey);
        }

        if (_uiText != null)
        {
            _uiText.text = GameUtil.LocalizeText(localizedKey);
        }
    }
}
