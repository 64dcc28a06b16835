/*
 * While enabled, maps one requested sound name on the audio manager to a single played sound, and
 * removes that mapping on disable; both calls wrap the name in a one-item list.
 */
using System.Collections.Generic;
using UnityEngine;


public class ChangeDynamicSound : MonoBehaviour
{
    public string _requestedSound;
    public string _playedSound;
    public AudioManager _audioManager;

    void Reset()
    {
        // The manager is searched on children first and then on parents.
        _audioManager = GetComponentInChildren<AudioManager>();
        if (_audioManager == null)
        {
            _audioManager = GetComponentInParent<AudioManager>();
        }
    }


    void OnEnable()
    {
        List<string> playedSoundList = new List<string>();
        playedSoundList.Add(_playedSound);
        _audioManager.ChangeDynamicSound(_requestedSound, playedSoundList);
    }

    void OnDisable()
    {
        List<string> playedSoundList = new List<string>();
        playedSoundList.Add(_playedSound);
        _audioManager.RemoveDynamicSound(_requestedSound, playedSoundList);
    }
}
