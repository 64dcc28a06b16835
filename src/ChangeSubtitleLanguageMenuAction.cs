/*
 * Builds a cycling subtitle-language option: Start lists every SubtitleLanguage value except the
 * zero member and picks the starting index from the saved language, or from the default when the
 * saved value is zero. CycleRight and CycleLeft move through that list with wraparound, write the
 * choice into saveOptions.subtitleLanguage and then call UpdateLanguage. Activate steps right. The
 * child TextMeshProUGUI always shows the selected language in its own script.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChangeSubtitleLanguageMenuAction : BaseMenuAction
{
	private TextMeshProUGUI _uiText;

	private List<SubtitleLanguage> _availableLanguages = new List<SubtitleLanguage>();

	private int _selectedLanguage;

	/// <summary>
	/// OnEnable can run before Start, while the list is still empty; indexing an empty list in
	/// UpdateText would throw, so this flag holds the refresh back until Start has filled it.
	/// </summary>
	private bool _isInitialized;

	protected override void Awake()
	{
		base.Awake();
		_uiText = GetComponentInChildren<TextMeshProUGUI>();
	}

	protected override void Start()
	{
		base.Start();
		_isInitialized = true;
		SubtitleLanguage defaultSubtitleLanguage = SaveManager.GetInstance().saveOptions.GetDefaultSubtitleLanguage();
		foreach (SubtitleLanguage value in Enum.GetValues(typeof(SubtitleLanguage)))
		{
			// A nonzero saved language takes priority; only a zero saved value falls back to the
			// default. The index is the Count before the value is added, which is the position the
			// value gets in the list.
			if (SaveManager.GetInstance().saveOptions.subtitleLanguage != 0)
			{
				if (value == SaveManager.GetInstance().saveOptions.subtitleLanguage)
				{
					_selectedLanguage = _availableLanguages.Count;
				}
			}
			else if (value == defaultSubtitleLanguage)
			{
				_selectedLanguage = _availableLanguages.Count;
			}
			if (value != 0)
			{
				_availableLanguages.Add(value);
			}
		}
		UpdateText();
	}

	private void OnEnable()
	{
		if (_isInitialized)
		{
			UpdateText();
		}
	}

	public override void Activate()
	{
		CycleRight();
	}

	public override void CycleRight()
	{
		_selectedLanguage++;
		// Wraps past the end, e.g. with 11 entries index 10 becomes 11 and resets to 0.
		if (_selectedLanguage >= _availableLanguages.Count)
		{
			_selectedLanguage = 0;
		}
		SaveManager.GetInstance().saveOptions.subtitleLanguage = _availableLanguages[_selectedLanguage];
		UpdateText();
		SaveManager.GetInstance().saveOptions.UpdateLanguage();
		base.CycleRight();
	}

	public override void CycleLeft()
	{
		_selectedLanguage--;
		// Wraps before the start to the last entry, e.g. -1 becomes Count - 1.
		if (_selectedLanguage < 0)
		{
			_selectedLanguage = _availableLanguages.Count - 1;
		}
		SaveManager.GetInstance().saveOptions.subtitleLanguage = _availableLanguages[_selectedLanguage];
		UpdateText();
		SaveManager.GetInstance().saveOptions.UpdateLanguage();
		base.CycleLeft();
	}

	private void UpdateText()
	{
		if (!(_uiText != null))
		{
			return;
		}
		// DEFAULT and ENGLISH share the same label. A value with no case leaves the previous text
		// in place.
		switch (_availableLanguages[_selectedLanguage])
		{
		case SubtitleLanguage.CHINESE:
			_uiText.text = "中文";
			break;
		case SubtitleLanguage.FRENCH:
			_uiText.text = "Français";
			break;
		case SubtitleLanguage.DEFAULT:
		case SubtitleLanguage.ENGLISH:
			_uiText.text = "English";
			break;
		case SubtitleLanguage.GERMAN:
			_uiText.text = "Deutsch";
			break;
		case SubtitleLanguage.ITALIAN:
			_uiText.text = "Italiano";
			break;
		case SubtitleLanguage.JAPANESE:
			_uiText.text = "日本語";
			break;
		case SubtitleLanguage.KOREAN:
			_uiText.text = "한국어";
			break;
		case SubtitleLanguage.POLISH:
			_uiText.text = "Polski";
			break;
		case SubtitleLanguage.PORTUGESE:
			_uiText.text = "Português";
			break;
		case SubtitleLanguage.RUSSIAN:
			_uiText.text = "Русский";
			break;
		case SubtitleLanguage.SPANISH:
			_uiText.text = "Español";
			break;
		}
	}
}
