/*
 * On Start, switches the SmartLocalization LanguageManager to the language code in _language,
 * which defaults to "en".
 */
using UnityEngine;
using SmartLocalization;

public class ChangeLanguageOnStart : MonoBehaviour {

    public string _language = "en";

    private void Start()
    {
        LanguageManager languageManager = LanguageManager.Instance;
        languageManager.ChangeLanguage(_language);
    }

}
