// Stand-in for the SmartLocalization package (localized text component); not the package's code.
using SmartLocalization;
using UnityEngine;

/// <summary>
/// Shows the text of _localizedKey on this object's TextMesh, TextMeshPro or UI Text, and shows it
/// again whenever the language changes or the object is enabled again. A key the loaded language
/// lacks is shown as the key itself.
/// </summary>
public class LocalizedText : MonoBehaviour
{
	public string _localizedKey = "INSERT_KEY_HERE";

	protected TextMesh _textMesh;
	protected TMPro.TMP_Text _textMeshPro;
	protected UnityEngine.UI.Text _uiText;

	private bool _isInitialized;

	private void Start()
	{
		_textMesh = GetComponent<TextMesh>();
		_textMeshPro = GetComponent<TMPro.TMP_Text>();
		_uiText = GetComponent<UnityEngine.UI.Text>();

		LanguageManager languageManager = LanguageManager.Instance;
		languageManager.OnChangeLanguage += OnChangeLanguage;
		OnChangeLanguage(languageManager);
		_isInitialized = true;
	}

	private void OnEnable()
	{
		if (_isInitialized)
		{
			OnChangeLanguage(LanguageManager.Instance);
		}
	}

	private void OnDestroy()
	{
		if (_isInitialized && LanguageManager.HasInstance)
		{
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
	}

	protected virtual void OnChangeLanguage(LanguageManager languageManager)
	{
		string text = languageManager.HasKey(_localizedKey) ? languageManager.GetTextValue(_localizedKey) : _localizedKey;

		if (_textMesh != null)
		{
			_textMesh.text = text;
		}
		if (_textMeshPro != null)
		{
			_textMeshPro.text = text;
		}
		if (_uiText != null)
		{
			_uiText.text = text;
		}
	}
}
