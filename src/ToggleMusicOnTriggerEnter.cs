/*
 * Activates the game objects of the listed musics when something enters this trigger. When
 * something leaves, it asks the music manager to stop each music on its own layer, unless
 * _stayOnAfterLeaving is set. No count of colliders inside is kept.
 */
using UnityEngine;

public class ToggleMusicOnTriggerEnter : MonoBehaviour
{
    public ManagedMusic[] _musics;
    public bool _stayOnAfterLeaving;
    public bool _checkIsTouchingOnEnable;

	private bool _triggerEntered = false;
	
	void OnEnable ()
    {
        // If the component is re-enabled after an enter and none of this object's colliders
        // touches anything now, the exit missed while disabled is replayed.
        if (_checkIsTouchingOnEnable && _triggerEntered)
        {
            bool isTouching = false;
            Collider2D[] cols = GetComponents<Collider2D>();
            foreach(Collider2D col in cols)
            {
                if (col.IsTouchingLayers())
                {
                    isTouching = true;
                    break;
                }
            }

            if (!isTouching)
            {
                // Null is passed because the exit handler never reads its collider.
                OnTriggerExit2D(null);
            }
        }
	}

    void OnTriggerEnter2D(Collider2D collider)
    {
		_triggerEntered = true;

        foreach (ManagedMusic music in _musics)
        {
            music.gameObject.SetActive(true);
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
		_triggerEntered = false;

        if (!_stayOnAfterLeaving)
        {
            foreach (ManagedMusic music in _musics)
            {
                GameUtil.MusicManager.StopMusic(music, music._musicLayer);
            }
        }
    }
}
