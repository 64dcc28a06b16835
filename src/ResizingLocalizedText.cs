/*
 * Localized text whose font size follows the saved subtitle language. It uses the size from the
 * first pair matching the current language, and otherwise the size the text had before its first
 * language change.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using SmartLocalization;
using SmartLocalization.Editor;

public class ResizingLocalizedText : LocalizedText
{
    [System.Serializable]
    public class SizeLanguagePair
    {
        public SubtitleLanguage _language;
        public int _size;
    }

    public List<SizeLanguagePair> _sizeLanguagePairs = new List<SizeLanguagePair>();
    /// <summary>
    /// -1 means the original size has not been captured yet.
    /// </summary>
    private int _initialSize = -1;

    protected override void OnChangeLanguage(LanguageManager languageManager)
    {
        // The size is captured once, before the first localization pass, so languages without a
        // pair return to the size set on the component.
        if (_initialSize == -1)
        {
            _initialSize = _textMesh.fontSize;
        }

        base.OnChangeLanguage(languageManager);

        var sizeLanguagePair = _sizeLanguagePairs.FirstOrDefault(
                p => p._language == SaveManager.GetInstance().saveOptions.GetCurrentLanguage());

        if (sizeLanguagePair != null)
        {
            _textMesh.fontSize = sizeLanguagePair._size;
        }
        else
        {
            _textMesh.fontSize = _initialSize;
        }
    }
}
