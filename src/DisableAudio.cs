/*
 * While enabled, fades the mixer's master volume from its saved level toward zero over _fadeTime
 * in unscaled time. When disabled, it ramps the volume back up over _restoreTime at about 60 steps
 * per second. A static field records the most recently enabled instance, and only that instance
 * writes to the mixer.
 */
using UnityEngine;
using UnityEngine.Audio;

public class DisableAudio : MonoBehaviour
{
    private float _initialVolume;
    private float _fadeStartTime;
    private static DisableAudio _controllingInstance;
    public float _fadeTime = 1.3f;
    public float _restoreTime = 0.7f;

    void OnEnable()
    {
        // During a restore the mixer holds a partly faded level, so the earlier saved volume is
        // kept rather than read again.
        if (!IsInvoking("RestoreVolume"))
        {
            GameUtil.audioMusic.audioMixer.GetFloat("MasterVolume", out _initialVolume);
            _initialVolume = SaveOptions.ConvertAudioVolumeToFloat(_initialVolume);
        }
        CancelInvoke("RestoreVolume");
        _fadeStartTime = Time.realtimeSinceStartup;
        _controllingInstance = this;
    }

    void OnDisable()
    {
        _fadeStartTime = Time.realtimeSinceStartup;
        InvokeRepeating("RestoreVolume", 0, 1f / 60f);
        // Starts from 0 at once, matching the first tick of the repeating restore.
        ChangeVolume(0);
    }

    void OnDestroy()
    {
        CancelInvoke("RestoreVolume");
        // Destroying puts the saved volume back at once and skips the rest of the ramp.
        ChangeVolume(_initialVolume);
        if (_controllingInstance == this)
        {
            _controllingInstance = null;
        }
    }

    private void RestoreVolume()
    {
        // Example: with _restoreTime 0.7 and 0.35 s elapsed, t is 0.5 and the volume is half the
        // saved level. Lerp clamps t at 1, so the final tick equals the saved level and stops the
        // repeat.
        float howMuch = Mathf.Lerp(0, _initialVolume, (Time.realtimeSinceStartup - _fadeStartTime) / _restoreTime);
        ChangeVolume(howMuch);
        if (howMuch == _initialVolume)
            CancelInvoke("RestoreVolume");
    }

    void Update()
    {
        float howMuch = Mathf.Lerp(_initialVolume, 0, (Time.realtimeSinceStartup - _fadeStartTime) / _fadeTime);
        ChangeVolume(howMuch);
    }

    private void ChangeVolume(float volume)
    {
        if (_controllingInstance == this)
        {
            GameUtil.audioMusic.audioMixer.SetFloat("MasterVolume", SaveOptions.ConvertAudioFloatToVolume(volume));
        }
    }
}
