/*
 * Measures the player's distance to the nearest active corruption source and turns it into a
 * corruption intensity. A bonus intensity drifts toward a target set through bonusIntensityTarget
 * and is added on top. The sum is capped at 0.96 before the CorruptionActive state is placed at
 * that normalized time.
 */
using UnityEngine;

public class CorruptionIntensityDistanceController : MonoBehaviour
{
	public float _minDistance;
	public float _maxDistance;

	[SerializeField]
	private float _bonusIntensityTarget;
	public float bonusIntensityTarget {set {_bonusIntensityTarget = value;}}

	public Transform[] _corruptionSources;


	public float _maxIntensity = 1;
	public float _bonusIntensityChangeRate = 2;
	

	private Animator _animator;
	
	private bool _isInitialized;
	private bool _delayUpdate;

	private float _bonusIntensity;

	// Use this for initialization
	void Start () 
	{
		_bonusIntensity = 0;
		_isInitialized = true;
		StartEffect();
	}

	void StartEffect()
	{
		if(_animator == null)
			_animator = GameUtil.ExplorationCamera.transform.GetComponentInParent<Animator>();

		_animator.Play("CorruptionActive", 0, 0);

		_delayUpdate = true;
	}

	void OnEnable()
	{
		if(_isInitialized)
		{
			StartEffect();
		}
	}

	/// <summary>
	/// Falls back to this object's own position when no sources are listed; if every listed source
	/// is inactive the result stays float.MaxValue, which drives the intensity to 0.
	/// </summary>
	public float GetSmallestCorruptionDistance()
	{
		if(_corruptionSources.Length == 0)
			return Vector2.Distance( GameUtil.PlayerObject.transform.position, transform.position);

		float distance = float.MaxValue ; 

		for(int i=0; i < _corruptionSources.Length; i++)
		{
			if(_corruptionSources[i].gameObject.activeInHierarchy )
				distance = Mathf.Min( Vector2.Distance( GameUtil.PlayerObject.transform.position, _corruptionSources[i].position), distance);
		}
		
		return distance;

	}
	
	// Update is called once per frame
	void Update () 
	{
		if(_delayUpdate)
		{
			_delayUpdate = false;
			return;
		}

		float distance = GetSmallestCorruptionDistance();

		float intensity = Mathf.Lerp(0.96f, 0, (distance - _minDistance) / (_maxDistance - _minDistance)); 
		
		_animator.Play("CorruptionActive", -1, Mathf.Min(0.96f, intensity * _maxIntensity  + _bonusIntensity));

		// The bonus moves after it is applied, so a new target shows from the next frame; at rate
		// 2 it takes half a second to go from 0 to 1.
		_bonusIntensity = Mathf.MoveTowards(_bonusIntensity, _bonusIntensityTarget, _bonusIntensityChangeRate * Time.deltaTime);
	}

	void OnDisable()
	{
		_animator.Play("Deactivate");
	}
}
