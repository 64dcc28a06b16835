/*
 * Binds a menu slider to one exposed volume parameter on the music audio mixer. Awake reads the
 * parameter chosen by _soundType, converts its decibels to a slider value and sets it. Each slider
 * change converts the value back and writes the same parameter. Both switches map the same five
 * enum values to the same names, with voiceovers on "SubtitleVolume".
 */
using UnityEngine;

public class SoundSliderController : MonoBehaviour
{
    public SoundSlider _soundType;
    private MenuSlider _slider;

    private void Awake()
    {
        _slider = GetComponent<MenuSlider>();
        _slider.onValueChanged.AddListener(delegate(float a) { SliderChanged(); });

        // db stays 0 for any _soundType outside the five cases.
        var db = 0.0f;

        switch (_soundType)
        {
            case SoundSlider.MASTER:
                GameUtil.audioMusic.audioMixer.GetFloat("MasterVolume", out db);
                break;
            case SoundSlider.MUSIC:
                GameUtil.audioMusic.audioMixer.GetFloat("MusicVolume", out db);
                break;
            case SoundSlider.AMBIENCE:
                GameUtil.audioMusic.audioMixer.GetFloat("AmbienceVolume", out db);
                break;
            case SoundSlider.SFX:
                GameUtil.audioMusic.audioMixer.GetFloat("SFXVolume", out db);
                break;
            case SoundSlider.VOICEOVERS:
                GameUtil.audioMusic.audioMixer.GetFloat("SubtitleVolume", out db);
                break;
        }

        // The decibel value is mapped to the slider's range by SaveOptions, and SliderChanged uses
        // the matching reverse conversion.
        _slider.value = SaveOptions.ConvertAudioVolumeToFloat(db);
    }

    private void SliderChanged()
    {
        var db = SaveOptions.ConvertAudioFloatToVolume(_slider.value);

        switch (_soundType)
        {
            case SoundSlider.MASTER:
                GameUtil.audioMusic.audioMixer.SetFloat("MasterVolume", db);
                break;
            case SoundSlider.MUSIC:
                GameUtil.audioMusic.audioMixer.SetFloat("MusicVolume", db);
                break;
            case SoundSlider.AMBIENCE:
                GameUtil.audioMusic.audioMixer.SetFloat("AmbienceVolume", db);
                break;
            case SoundSlider.SFX:
                GameUtil.audioMusic.audioMixer.SetFloat("SFXVolume", db);
                break;
            case SoundSlider.VOICEOVERS:
                GameUtil.audioMusic.audioMixer.SetFloat("SubtitleVolume", db);
                break;
        }
    }
}
