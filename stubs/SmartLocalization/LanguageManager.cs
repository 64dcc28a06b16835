// Stand-in for the SmartLocalization package (language manager); not the package's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace SmartLocalization
{
	/// <summary>
	/// Reads the game's language files from StreamingAssets/Localization and answers keys from the
	/// loaded language.
	///   Languages.txt          one supported culture a line: code|English name|native name|rtl
	///   Language.[code].txt    one text a line: key=value ("\n" in a value is a line break)
	/// Blank lines and lines starting with '#' are skipped in both.
	/// </summary>
	public class LanguageManager : MonoBehaviour
	{
		public const string LocalizationFolder = "Localization";
		public const string LanguagesFileName = "Languages.txt";

		public string defaultLanguage = "en";

		private static LanguageManager s_instance;

		private bool _initialized;
		private readonly List<SmartCultureInfo> _supportedLanguages = new List<SmartCultureInfo>();
		private Dictionary<string, string> _texts = new Dictionary<string, string>();
		private string _loadedLanguage;

		/// <summary>
		/// Raised after a language has been loaded by ChangeLanguage.
		/// </summary>
		public event Action<LanguageManager> OnChangeLanguage;

		/// <summary>
		/// Creates the manager (and loads the default language) on first use.
		/// </summary>
		public static LanguageManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					LanguageManager manager = new GameObject("LanguageManager").AddComponent<LanguageManager>();
					s_instance = manager;
					// Made on first use, it lives across scene loads like the texts that use it.
					DontDestroyOnLoad(manager.gameObject);
					manager.Initialize();
				}
				return s_instance;
			}
		}

		public static bool HasInstance
		{
			get { return s_instance != null; }
		}

		/// <summary>
		/// Code of the loaded language, e.g. "en"; null while none could be loaded.
		/// </summary>
		public string LoadedLanguage
		{
			get { return _loadedLanguage; }
		}

		private void Awake()
		{
			if (s_instance == null)
			{
				s_instance = this;
			}
			else if (s_instance != this)
			{
				// Only one manager answers keys.
				Destroy(this);
				return;
			}
			Initialize();
		}

		private void OnDestroy()
		{
			if (s_instance == this)
			{
				s_instance = null;
			}
		}

		private void Initialize()
		{
			if (_initialized)
			{
				return;
			}
			_initialized = true;

			ReadSupportedLanguages();

			string first = defaultLanguage;
			if (!IsLanguageSupported(first) && _supportedLanguages.Count > 0)
			{
				first = _supportedLanguages[0].languageCode;
			}
			if (IsLanguageSupported(first))
			{
				LoadLanguage(first);
			}
		}

		public bool IsLanguageSupported(string languageCode)
		{
			return FindCulture(languageCode) != null;
		}

		/// <summary>
		/// Loads the language and tells every listener. An unsupported code leaves the loaded
		/// language as it was and tells no one.
		/// </summary>
		public void ChangeLanguage(string languageCode)
		{
			if (!_initialized)
			{
				Initialize();
			}
			if (!IsLanguageSupported(languageCode))
			{
				Debug.LogWarning("LanguageManager: language '" + languageCode + "' is not supported");
				return;
			}
			if (!LoadLanguage(languageCode))
			{
				return;
			}
			if (OnChangeLanguage != null)
			{
				OnChangeLanguage(this);
			}
		}

		public bool HasKey(string key)
		{
			return key != null && _texts.ContainsKey(key);
		}

		/// <summary>
		/// The text of the key in the loaded language, or null when the key is missing.
		/// </summary>
		public string GetTextValue(string key)
		{
			string value;
			if (key != null && _texts.TryGetValue(key, out value))
			{
				return value;
			}
			Debug.LogWarning("LanguageManager: no text for key '" + key + "' in '" + _loadedLanguage + "'");
			return null;
		}

		private SmartCultureInfo FindCulture(string languageCode)
		{
			if (string.IsNullOrEmpty(languageCode))
			{
				return null;
			}
			foreach (SmartCultureInfo culture in _supportedLanguages)
			{
				if (culture.languageCode == languageCode)
				{
					return culture;
				}
			}
			return null;
		}

		private static string FolderPath
		{
			get { return Path.Combine(Application.streamingAssetsPath, LocalizationFolder); }
		}

		private void ReadSupportedLanguages()
		{
			_supportedLanguages.Clear();
			string file = Path.Combine(FolderPath, LanguagesFileName);
			if (!File.Exists(file))
			{
				Debug.LogError("LanguageManager: " + file + " not found, no language is supported");
				return;
			}
			foreach (string rawLine in File.ReadAllLines(file, Encoding.UTF8))
			{
				string line = rawLine.Trim();
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}
				string[] parts = line.Split('|');
				string code = parts[0].Trim();
				if (code.Length == 0)
				{
					continue;
				}
				_supportedLanguages.Add(new SmartCultureInfo(code));
			}
		}

		private bool LoadLanguage(string languageCode)
		{
			string file = Path.Combine(FolderPath, "Language." + languageCode + ".txt");
			if (!File.Exists(file))
			{
				Debug.LogError("LanguageManager: " + file + " not found");
				return false;
			}

			Dictionary<string, string> texts = new Dictionary<string, string>();
			foreach (string rawLine in File.ReadAllLines(file, Encoding.UTF8))
			{
				string line = rawLine.TrimEnd('\r');
				if (line.Trim().Length == 0 || line.TrimStart()[0] == '#')
				{
					continue;
				}
				int separator = line.IndexOf('=');
				if (separator <= 0)
				{
					continue;
				}
				string key = line.Substring(0, separator).Trim();
				texts[key] = Unescape(line.Substring(separator + 1));
			}

			_texts = texts;
			_loadedLanguage = languageCode;
			return true;
		}

		private static string Unescape(string value)
		{
			if (value.IndexOf('\\') < 0)
			{
				return value;
			}
			StringBuilder builder = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if (c == '\\' && i + 1 < value.Length)
				{
					char next = value[i + 1];
					if (next == 'n') { builder.Append('\n'); i++; continue; }
					if (next == 't') { builder.Append('\t'); i++; continue; }
					if (next == '\\') { builder.Append('\\'); i++; continue; }
				}
				builder.Append(c);
			}
			return builder.ToString();
		}
	}
}
