/*
 * Stops the listed tracks through the music manager, each on its own music layer, when a collider
 * enters. On exit it reactivates their GameObjects, unless they are meant to stay off.
 */
using UnityEngine;

public class DisableMusicOnTriggerEnter : MonoBehaviour
{
    public ManagedMusic[] _musics;
    public bool _stayOffAfterLeaving;
    
    void OnTriggerEnter2D(Collider2D collider)
    {
        foreach(ManagedMusic audio in _musics)
        {
            GameUtil.MusicManager.StopMusic(audio, audio._musicLayer);
        }
    }
    
    void OnTriggerExit2D(Collider2D collider)
    {
        if (!_stayOffAfterLeaving)
        {
            foreach(ManagedMusic audio in _musics)
            {
                audio.gameObject.SetActive(true);
            }
        }
    }
}
