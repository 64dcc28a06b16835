/*
 * Assigns _newClip to the target AudioSource each time this component is enabled, without calling
 * any play method.
 */
using UnityEngine;

public class ChangeAudioClipOnEnable : MonoBehaviour
{
    public AudioSource _targetSource;
    public AudioClip _newClip;

    void OnEnable()
    {
        _targetSource.clip = _newClip;
    }
}
