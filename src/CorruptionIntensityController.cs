/*
 * Sets the camera animator's CorruptionActive time from the player's 2D distance to this object.
 * It restarts the state on enable, skips one Update after that, and plays Deactivate on disable.
 */
using UnityEngine;

public class CorruptionIntensityController : MonoBehaviour
{
	public float _minDistance;
	public float _maxDistance;
	
	protected Animator _animator;
	
	protected bool _isInitialized;
	protected bool _delayUpdate;

	// Use this for initialization
	protected virtual void Start () 
	{
		_isInitialized = true;
		StartEffect();
	}

	protected virtual void StartEffect()
	{
		if(_animator == null)
			_animator = GameUtil.ExplorationCamera.transform.GetComponentInParent<Animator>();

		_animator.Play("CorruptionActive", 0, 0);

		_delayUpdate = true;
	}

	protected virtual void OnEnable()
	{
		if(_isInitialized)
		{
			StartEffect();
		}
	}
	
	// Update is called once per frame
	protected virtual void Update () 
	{
		if(_delayUpdate)
		{
			_delayUpdate = false;
			return;
		}

		float distance = Vector2.Distance( GameUtil.PlayerObject.transform.position, transform.position);

		// With min 2 and max 10, a distance of 6 gives 0.5; Mathf.Lerp clamps, so nearer than min
		// gives 1 and farther than max gives 0.
		float intensity = Mathf.Lerp(1, 0, (distance - _minDistance) / (_maxDistance - _minDistance)); 

		_animator.Play("CorruptionActive", -1, intensity);
		

	}

	protected virtual void OnDisable()
	{
		_animator.Play("Deactivate");
	}
}
