/*
 * Registers itself as the global vignette manager and maps each configured vignette entry by its
 * type. It then shows, hides or fades the matching object on request. A type with no entry is
 * ignored, because TryGetValue then yields a default entry whose object is null.
 */
using UnityEngine;
using System.Collections.Generic;

public class VignetteManager : MonoBehaviour {
    public enum VignetteType { CORRUPTED_SHIELD_BREAK, CORRUPTED_SHIELD_DMG, CORRUPTED_SHIELD_UP, HEAL, HURT_1, HURT_2, HURT_3, SHIELD_BREAK, SHIELD_DMG, SHIELD_UP, SKILL };

    [System.Serializable]
    public struct Vignette {
        public VignetteType _type;
        public GameObject _vignette;
        public FadeEverything _fadeIn, _fadeOut;
    }

    public Vignette[] _vignettes;

    private Dictionary<VignetteType, Vignette> _vignettesDictionary;

    // Use this for initialization
    void Awake()
    {
        GameUtil.VignetteManager = this;
        _vignettesDictionary = new Dictionary<VignetteType, Vignette>();
        foreach (Vignette vignette in _vignettes) {
            // Dictionary.Add throws if two entries share the same type.
            _vignettesDictionary.Add(vignette._type, vignette);
        }
    }

    public void ShowVignette(VignetteType type)
    {
        Vignette vignette;
        _vignettesDictionary.TryGetValue(type, out vignette);
        if (vignette._vignette != null) {
            // Turning an already active object off first makes SetActive(true) run its components'
            // OnEnable again, which restarts the effect.
            if (vignette._vignette.activeSelf) vignette._vignette.SetActive(false);
            vignette._vignette.SetActive(true);
        }
    }

    public void HideVignette(VignetteType type)
    {
        Vignette vignette;
        _vignettesDictionary.TryGetValue(type, out vignette);
        if (vignette._vignette != null) {
            vignette._vignette.SetActive(false);
        }
    }

    public void FadeInVignette(VignetteType type, float fadeTime, float timeBeforeFade)
    {
        Vignette vignette;
        _vignettesDictionary.TryGetValue(type, out vignette);

        if (vignette._vignette != null) {
            vignette._vignette.SetActive(true);
            if (vignette._fadeIn != null) {
                // The entry is a struct copy, but its fields refer to scene components, so these
                // settings reach the real fade-in component.
                vignette._fadeIn._fadeTime = fadeTime;
                vignette._fadeIn._timeBeforeFade = timeBeforeFade;

                vignette._fadeIn.enabled = true;
                // Disabling the fade-out stops the two fades from running at the same time.
                if (vignette._fadeOut != null) vignette._fadeOut.enabled = false;
            }
        }
    }

    public void FadeOutVignette(VignetteType type, float fadeTime, float timeBeforeFade)
    {
        Vignette vignette;
        _vignettesDictionary.TryGetValue(type, out vignette);

        // Unlike the fade-in, this does not activate the object, so it only affects a vignette
        // that is already active.
        if (vignette._vignette != null && vignette._fadeOut != null) {
            vignette._fadeOut._fadeTime = fadeTime;
            vignette._fadeOut._timeBeforeFade = timeBeforeFade;

            if (vignette._fadeIn != null) vignette._fadeIn.enabled = false;
            vignette._fadeOut.enabled = true;
        }
    }
}
