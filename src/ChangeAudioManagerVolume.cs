/*
 * Sets the audio manager's global volume to a fixed value whenever this component is enabled.
 */
using UnityEngine;


public class ChangeAudioManagerVolume : MonoBehaviour
{
    public AudioManager _audioManager;
    public float _newVolume;
    
    void OnEnable()
    {
        _audioManager._globalVolume = _newVolume;
    }

}
