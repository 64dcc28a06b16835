/*
 * Each time the object is enabled, shows one set of objects and hides another, depending on
 * whether the saved subtitle language appears in _languages.
 */
using UnityEngine;

public class LanguageEnable : MonoBehaviour
{
    public SubtitleLanguage[] _languages = null;
    public GameObject[] _objectsToEnable = null;
    public GameObject[] _objectsToDisable = null;

    void OnEnable()
    {
        // With no matching language activate stays false, so the enable list is hidden and the
        // disable list shown.
        bool activate = false;

        foreach (SubtitleLanguage language in _languages)
        {
            if (SaveManager.GetInstance().saveOptions.subtitleLanguage == language)
            {
                activate = true;
                break;
            }
        }

        foreach (GameObject objectToEnable in _objectsToEnable)
        {
            objectToEnable.SetActive(activate);
        }

        foreach (GameObject objectToDisable in _objectsToDisable)
        {
            objectToDisable.SetActive(!activate);
        }
    }
}
