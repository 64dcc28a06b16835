/*
 * Plays the intro clip once at start, then starts the source's clip when the intro ends.
 */
using UnityEngine;

public class MusicIntroThenLoop : MonoBehaviour
{
    public AudioClip _intro;

    void Start()
    {
        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().PlayDelayed(_intro.length);
        GetComponent<AudioSource>().PlayOneShot(_intro);
    }
}
