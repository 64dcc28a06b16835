/*
 * Shows a single on-screen message. The manager registers itself in GameUtil on Awake. DisplayText
 * writes the glyph-processed text, sets the fade delay on _fadeOut and restarts the _dynamicText
 * object.
 */
using UnityEngine;
using TMPro;

public class DynamicTextManager : MonoBehaviour
{
    // ------------
    // REFERENCES
    // ------------
    public FadeEverything _fadeOut;
    public TMP_Text _tmp;
    public GameObject _dynamicText;

    private static DynamicTextManager _instance;

    private void Awake()
    {
        GameUtil.DynamicTextManager = this;
    }
    
    public void DisplayText(string text, float fadeDelay = 9f, bool isOptional = false)
    {
        // Optional messages are dropped while a message is already visible; mandatory ones replace
        // it.
        if (isOptional == false || _dynamicText.activeSelf == false)
        {
            GameUtil.GlyphsManager.SetLocalizedTextWithGlyph(text, _tmp);
            _fadeOut._timeBeforeFade = fadeDelay;
            // Deactivating then activating re-runs the enable callbacks under _dynamicText even
            // when it was already active.
            _dynamicText.SetActive(false);
            _dynamicText.SetActive(true);
        }
    }
}
