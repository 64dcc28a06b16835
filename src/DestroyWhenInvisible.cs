using UnityEngine;

public class DestroyWhenInvisible : MonoBehaviour 
{
	public GameObject _toDestroy;

	public float _miminumTimeBeforeDestroy;
    public bool _onlyDisable = false;

    private float	  _creationTime;
	
	//Creates a timer which checks when the object is ready to be destroyed
	void OnEnable()
	{
		// The minimum lifetime is counted from enable time, in level time.
		_creationTime = Time.timeSinceLevelLoad;
		// Checks start at once on enable, so an object that is never rendered is still removed.
		OnBecameInvisible();
	}

	void OnBecameVisible()
	{
		CancelInvoke(); //Makes sure to stop checking if the object is visible for destroy state
	}

	void OnBecameInvisible()
	{
        // The first attempt waits for the remaining minimum time, then retries every second. For
        // example, with a minimum of 3 and 1 s elapsed, tries happen at 2 s, 3 s and so on.
        InvokeRepeating("TryDestroy", Mathf.Max(0, _miminumTimeBeforeDestroy - (Time.timeSinceLevelLoad - _creationTime)), 1f);
	}

	void TryDestroy()
	{
		if ((Time.timeSinceLevelLoad - _creationTime) >= _miminumTimeBeforeDestroy)
		{
            if (_onlyDisable)
            {
                _toDestroy.SetActive(false);
            }
            else
            {
                Destroy(_toDestroy);
            }
		}
	}
}
