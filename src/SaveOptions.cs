/*
 * Holds the player's serialized settings (video, audio volumes, subtitle language, binding XML and
 * per-player controller assignments) and applies them to the engine. The constructor seeds the
 * video values from the current screen and quality settings. SetupOptionsFile migrates older
 * saveVersion values and recreates fields that can come back null, including the [NonSerialized]
 * delegate. ApplyVideoSettings and ApplyAudioSettings push the stored values to Screen,
 * QualitySettings and the music mixer. The language helpers convert between SubtitleLanguage,
 * system language and localization codes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Rewired;

[Serializable]
public class SaveOptions
{
	public int saveVersion;
	public MarkerState markerState = MarkerState.BOSS_ONLY;
	public int screenWidth;
	public int screenHeight;
	public int refreshRate;
	public bool fullScreenEnabled = true;
	public bool vsyncEnabled = true;
	public bool useHalfSizeTexture;
	public bool enableParticleEffects = true;
	public bool vibrationEnabled = true;
	public SubtitleLanguage subtitleLanguage;

	[NonSerialized]
	public ActionDelegate<Action> VideoSettingsChangedDelegate = new ActionDelegate<Action>(); 

	/// <summary>
	/// Volumes are slider positions from 0 to 1, not decibels; ConvertAudioFloatToVolume maps them
	/// for the mixer.
	/// </summary>
	public float masterVolume = 8.0f / 9.0f;
	public float musicVolume = 8.0f / 9.0f;
	public float SFXVolume = 8.0f / 9.0f;
	public float AmbienceVolume = 8.0f / 9.0f;
	public float VoiceoversVolume = 8.0f / 9.0f;

	public int bindingVersion = 1;
	public string keyboardXML;
	public string mouseXML;
	public string joystickXML;
	public string systemKeyboardXML;

	public List<PlayerControllersBinding> _playersControllersBinding = new List<PlayerControllersBinding>();

	public SaveOptions()
	{
		// Gets users' screen values
		this.screenWidth = Screen.currentResolution.width;
		this.screenHeight = Screen.currentResolution.height;
		this.refreshRate = Screen.currentResolution.refreshRate;
		// Reading the live values means a fresh options object matches the current display instead
		// of fixed defaults.
		this.vsyncEnabled = QualitySettings.vSyncCount > 0 ? true : false;

		this.fullScreenEnabled = true;
		this.vibrationEnabled = true;

		// Consoles have their own values here for things
		if (GameUtil.IsConsole(ConsoleType.CONSOLE_SWITCH) || GameUtil.IsConsole(ConsoleType.CONSOLE_WSA_XBOX))
		{
			this.enableParticleEffects = false;
		}
	}

	public void SetupOptionsFile()
	{
		// Any version other than 2 turns particles and vibration back on, then stamps version 2,
		// so this reset runs once per options file.
		if (saveVersion != 2)
		{
			enableParticleEffects = true;
			vibrationEnabled = true;
			saveVersion = 2;
		}

		if (VideoSettingsChangedDelegate == null)
		{
			VideoSettingsChangedDelegate = new ActionDelegate<Action>();
		}

		if (_playersControllersBinding == null)
		{
			_playersControllersBinding = new List<PlayerControllersBinding>();
		}

		// The console overrides come after the migration, so they win over the reset above.
		if (GameUtil.IsConsole(ConsoleType.CONSOLE_SWITCH) || GameUtil.IsConsole(ConsoleType.CONSOLE_WSA_XBOX))
		{
			this.enableParticleEffects = false;
			this.useHalfSizeTexture = true;
		}
	}

	/// <summary>
	/// Applys the video settings such as resolution, vsync, textures, etc
	/// </summary>
	public void ApplyVideoSettings(bool applyResolution)
	{
		// Never apply resolution when we're using a console since these things are always 1
		if (GameUtil.IsConsole(ConsoleType.CONSOLE_ANY))
		{
			return;
		}

		// Resolution is optional, so vsync and texture changes can be applied without a display
		// mode switch.
		if (applyResolution)
		{
			Screen.SetResolution(this.screenWidth, this.screenHeight, this.fullScreenEnabled);
		}
		
		QualitySettings.vSyncCount = this.vsyncEnabled ? 1 : 0;
		// masterTextureLimit 1 skips the top mipmap level, which halves texture resolution.
		QualitySettings.masterTextureLimit = this.useHalfSizeTexture ? 1 : 0;

		// Listeners are notified only after every setting is applied, and never on consoles
		// because of the early return.
		ActionDelegateOverride.Invoke( VideoSettingsChangedDelegate );
	}

	public void ApplyAudioSettings()
	{
		// With no music source nothing is pushed, so values set before one exists reach the mixer
		// only on a later call.
		if (GameUtil.audioMusic != null)
		{
			GameUtil.audioMusic.audioMixer.SetFloat("MasterVolume", ConvertAudioFloatToVolume(this.masterVolume));
			GameUtil.audioMusic.audioMixer.SetFloat("MusicVolume", ConvertAudioFloatToVolume(this.musicVolume));
			GameUtil.audioMusic.audioMixer.SetFloat("SFXVolume", ConvertAudioFloatToVolume(this.SFXVolume));
			GameUtil.audioMusic.audioMixer.SetFloat("AmbienceVolume", ConvertAudioFloatToVolume(this.AmbienceVolume));
			// VoiceoversVolume drives the mixer parameter named SubtitleVolume.
			GameUtil.audioMusic.audioMixer.SetFloat("SubtitleVolume", ConvertAudioFloatToVolume(this.VoiceoversVolume));
		}	
	}

	public static float ConvertAudioFloatToVolume(float lerpValue)
	{
		// Uses the squared distance from full: 1 maps to 1 dB, 0 to -80 dB, and 0.5 to 1 - 81 *
		// 0.25 = -19.25 dB. Lerp clamps, so the output stays between -80 and 1.
		return Mathf.Lerp(1.0f, -80.0f, (1.0f - lerpValue) * (1.0f - lerpValue));
	}

	public static float ConvertAudioVolumeToFloat(float volume)
	{
		// This inverts ConvertAudioFloatToVolume. For -19.25 dB, 60.75 / 81 = 0.75, sqrt(0.25) =
		// 0.5, and the result is 0.5. Inputs above 1 dB make the root's argument negative and give
		// NaN.
		float sqrted = (volume + 80.0f) / 81.0f;

		return 1.0f - Mathf.Sqrt(1.0f - sqrted);
	}

	public void UpdateLanguage()
	{
		// Reads the language from SaveManager's current options, not from this object's own
		// subtitleLanguage field.
		switch (SaveManager.GetInstance().saveOptions.subtitleLanguage)
		{
			case SubtitleLanguage.DEFAULT:
				{
					// DEFAULT follows the system language, falling back to English.
					SmartLocalization.LanguageManager.Instance.ChangeLanguage(GetSystemLanguageString());
					break;
				}
			case SubtitleLanguage.ENGLISH:
				{
					SmartLocalization.LanguageManager.Instance.ChangeLanguage("en");
					break;
				}
			case SubtitleLanguage.FRENCH:
				{
					SmartLocalization.LanguageManager.Instance.ChangeLanguage("fr");
					break;
				}
			case SubtitleLanguage.GERMAN:
				{
					SmartLocalization.LanguageManager.Instance.ChangeLanguage("de");
					break;
				}
			case SubtitleLanguage.ITALIAN:
				{
					SmartLocalization.LanguageManager.Instance.ChangeLanguage("it");
					break;
				}
			case SubtitleLanguage.RUSSIAN:
				{
					SmartLocalization.LanguageManager.Instance.ChangeLanguage("ru");
					break;
				}
			case SubtitleLanguage.SPANISH:
				{
					SmartLocalization.LanguageManager.Instance.ChangeLanguage("es");
					break;
				}
			case SubtitleLanguage.PORTUGESE:
			{
					SmartLocalization.LanguageManager.Instance.ChangeLanguage("pt-BR");
					break;
			}
			case SubtitleLanguage.POLISH:
				{
					SmartLocalization.LanguageManager.Instance.ChangeLanguage("pl");
					break;
				}
			case SubtitleLanguage.CHINESE:
				{
					SmartLocalization.LanguageManager.Instance.ChangeLanguage("zh-CHS");
					break;
				}
			case SubtitleLanguage.JAPANESE:
				{
					SmartLocalization.LanguageManager.Instance.ChangeLanguage("ja");
					break;
				}
			case SubtitleLanguage.KOREAN:
				{
					SmartLocalization.LanguageManager.Instance.ChangeLanguage("ko-KR");
					break;
				}
			default:
				break;
		}
	}

	public SubtitleLanguage GetDefaultSubtitleLanguage()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.English:
				{
					return SubtitleLanguage.ENGLISH;
				}
			case SystemLanguage.French:
				{
					return SubtitleLanguage.FRENCH;
				}
			case SystemLanguage.German:
				{
					return SubtitleLanguage.GERMAN;
				}
			case SystemLanguage.Italian:
				{
					return SubtitleLanguage.ITALIAN;
				}
			case SystemLanguage.Russian:
				{
					return SubtitleLanguage.RUSSIAN;
				}
			case SystemLanguage.Spanish:
				{
					return SubtitleLanguage.SPANISH;
				}
			case SystemLanguage.Portuguese:
				{
					return SubtitleLanguage.PORTUGESE;
				}
			case SystemLanguage.Polish:
				{
					return SubtitleLanguage.POLISH;
				}
			case SystemLanguage.Japanese:
				{
					return SubtitleLanguage.JAPANESE;
				}
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
				{
					return SubtitleLanguage.CHINESE;
				}
			case SystemLanguage.Korean:
				{
					return SubtitleLanguage.KOREAN;
				}
			default:
				// Unlisted system languages map to DEFAULT, which UpdateLanguage resolves through
				// GetSystemLanguageString.
				return SubtitleLanguage.DEFAULT;
		}
	}

	public static string GetSystemLanguageString()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.English:
				{
					return "en";
				}
			case SystemLanguage.French:
				{
					return "fr";
				}
			case SystemLanguage.German:
				{
					return "de";
				}
			case SystemLanguage.Italian:
				{
					return "it";
				}
			case SystemLanguage.Russian:
				{
					return "ru";
				}
			case SystemLanguage.Spanish:
				{
					return "es";
				}
			case SystemLanguage.Portuguese:
				{
					return "pt-BR";
				}
			case SystemLanguage.Polish:
				{
					return "pl";
				}
			case SystemLanguage.Japanese:
				{
					return "ja";
				}
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
				{
					return "zh-CHS";
				}
			case SystemLanguage.Korean:
				{
					return "ko-KR";
				}
			default:
				// Any system language not listed above yields English, so a code is always
				// returned.
				return "en";
		}
	}

	public SubtitleLanguage GetCurrentLanguage()
	{
		// The codes matched below are the same ones UpdateLanguage passes to ChangeLanguage.
		string langCode = SmartLocalization.LanguageManager.Instance.LoadedLanguage;

		switch (langCode)
		{
			case "en":
				{
					return SubtitleLanguage.ENGLISH;
				}
			case "fr":
				{
					return SubtitleLanguage.FRENCH;
				}
			case "de":
				{
					return SubtitleLanguage.GERMAN;
				}
			case "it":
				{
					return SubtitleLanguage.ITALIAN;
				}
			case "ru":
				{
					return SubtitleLanguage.RUSSIAN;
				}
			case "es":
				{
					return SubtitleLanguage.SPANISH;
				}
			case "pt-BR":
				{
					return SubtitleLanguage.PORTUGESE;
				}
			case "pl":
				{
					return SubtitleLanguage.POLISH;
				}
			case "ja":
				{
					return SubtitleLanguage.JAPANESE;
				}
			case "zh-CHS":
				{
					return SubtitleLanguage.CHINESE;
				}
			case "ko-KR":
				{
					return SubtitleLanguage.KOREAN;
				}
		}
		// Any unrecognized code, including null, falls through to English.
		return SubtitleLanguage.ENGLISH;
	}

	[Serializable]
	public class PlayerControllersBinding
	{
		public int _playerId;
		public bool _hasKeyboard;
		public bool _hasMouse;
		public Guid _joystick = Guid.Empty;
	}
}
