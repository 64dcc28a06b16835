/*
 * Shows title cards. Awake registers this manager in GameUtil and maps each configured TitleText
 * by its type. ShowText fills the localized title, subtitle and optional lines of the matching set
 * and activates its sequence object. It does so only when no sequence is active and the title or
 * subtitle key differs from the last ones shown. IsTextBeingDisplayed reports whether any sequence
 * object is active.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ZoneTextManager : MonoBehaviour
{
    [System.Serializable]
    public class TitleText
    {
        public TitleTextType _type;
        public TextMeshPro _titleText;
        public TextMeshPro _subtitleText;
        public TextMeshPro _optionalText;
        public GameObject _sequence;
    }

    /// <summary>
    /// The numeric values are not in declaration order; the dictionary keys by value, so either
    /// order works.
    /// </summary>
    public enum TitleTextType
    {
        REGION = 0,
        OPTIONAL_REGION = 3,
        ABILITY = 1,
        CORRUPTED_ABILITY = 2,
    }

    public TitleText[] _titleTexts;

    private Dictionary<TitleTextType, TitleText> _titleTextsDictionary = new Dictionary<TitleTextType, TitleText>();
    /// <summary>
    /// The last keys shown, used to skip repeating the same card back to back.
    /// </summary>
    private string _lastDisplayedTitleText;
    private string _lastDisplayedSubtitleText;

    void Awake ()
    {
        GameUtil.ZoneTextManager = this;
        foreach (TitleText titleText in _titleTexts)
        {
            // Add throws on a second entry with the same type, so each type may appear only once.
            _titleTextsDictionary.Add(titleText._type, titleText);
        }

    }

    public void ShowText(TitleTextType type, string titleKey, string subtitleKey, string optionalKey)
    {
        TitleText currentText;
        // currentText stays null when no entry has this type.
        _titleTextsDictionary.TryGetValue(type, out currentText);

        if (IsTextBeingDisplayed() == false)
        {
            // A card with the same title but a new subtitle is still shown.
            if (_lastDisplayedTitleText != titleKey || _lastDisplayedSubtitleText != subtitleKey)
            {
                _lastDisplayedTitleText = titleKey;
                _lastDisplayedSubtitleText = subtitleKey;

                if (type == TitleTextType.REGION || type == TitleTextType.OPTIONAL_REGION)
                {
                    // Region cards wrap the title in dashes, as in "— Name —".
                    currentText._titleText.text = "— " + GameUtil.LocalizeText(titleKey) + " —";
                }
                else
                {
                    currentText._titleText.text = GameUtil.LocalizeText(titleKey);
                }
                currentText._subtitleText.text = GameUtil.LocalizeText(subtitleKey);
                currentText._optionalText.text = GameUtil.LocalizeText(optionalKey);
                currentText._sequence.SetActive(true);
            }
        }
    }

    public bool IsTextBeingDisplayed()
    {
        foreach (TitleText titleText in _titleTexts)
        {
            // activeSelf checks the object's own flag and ignores whether its parents are active.
            if (titleText._sequence.activeSelf)
            {
                return true;
            }
        }

        return false;
    }

}
