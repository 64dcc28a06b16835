/*
 * Spins the object around an axis at a speed randomized on each enable, but only while a single
 * culling sphere around its sprite is visible. The sphere is checked against the exploration
 * camera's screen camera or, when there is none, the main camera.
 */
using UnityEngine;

public class RotateOverTime : MonoBehaviour
{
	public float _rotationSpeed = 0.5f;

	public float _additionalRandomSpeed;

	public bool _startAtRandomRotation = true;

	public Vector3 _rotationAxis = Vector3.forward;

	public bool _randomDirection;

	[Tooltip("Tweak this value so that objects will be considered as larger to determine when they can initialize off screen")]
	public float _boundsOffset = 1f;

	[SerializeField]
	private bool _stopRotation;

	private float _speed;

	private CullingGroup _cullingGroup;

	private BoundingSphere[] _spheres;

	private bool _isInitialized;

	public bool stopRotation
	{
		get
		{
			return _stopRotation;
		}
		set
		{
			_stopRotation = value;
		}
	}

	private void OnDestroy()
	{
		if (_cullingGroup != null)
		{
			_cullingGroup.Dispose();
		}
	}

	private void Start()
	{
		_cullingGroup = new CullingGroup();
		tk2dCamera tk2dCamera2 = GameUtil.ExplorationCamera;
		_cullingGroup.targetCamera = (tk2dCamera2 ? tk2dCamera2.ScreenCamera : Camera.main);
		_spheres = new BoundingSphere[1];
		tk2dBaseSprite componentInChildren = GetComponentInChildren<tk2dBaseSprite>();
		// The fallback radius applies when there is no child sprite. Otherwise the radius is the
		// larger scaled half-extent padded by the bounds offset, and the sphere is placed once
		// here at the sprite's world center.
		float radius = 20f;
		Vector3 position = base.transform.position;
		if (componentInChildren != null)
		{
			Bounds bounds = componentInChildren.GetUntrimmedBounds();
			Vector2 vector = bounds.extents;
			radius = Mathf.Max((vector.x + _boundsOffset) * Mathf.Abs(base.transform.lossyScale.x), (vector.y + _boundsOffset) * Mathf.Abs(base.transform.lossyScale.y));
			position = base.transform.TransformPoint(bounds.center);
		}
		_spheres[0] = new BoundingSphere(position, radius);
		_cullingGroup.SetBoundingSpheres(_spheres);
		_cullingGroup.SetBoundingSphereCount(1);
		SetupRotation();
		_isInitialized = true;
	}

	private void OnEnable()
	{
		// Start runs after the first OnEnable, so the culling group may not exist yet.
		if (_cullingGroup != null)
		{
			_cullingGroup.enabled = true;
		}
		if (_isInitialized)
		{
			SetupRotation();
		}
	}

	private void OnDisable()
	{
		if (_cullingGroup != null)
		{
			_cullingGroup.enabled = false;
		}
	}

	private void SetupRotation()
	{
		// The direction flips at most once, during Start, because later enables come after
		// initialization.
		if (_randomDirection && !_isInitialized && Random.value > 0.5f)
		{
			_rotationSpeed = 0f - _rotationSpeed;
		}
		if (_startAtRandomRotation)
		{
			// The random start angle is always about Z, whatever the rotation axis.
			base.transform.rotation = Quaternion.Euler(0f, 0f, Random.value * 360f);
		}
		// Speed varies around the base value, e.g. 0.5 with 0.2 extra gives 0.3 to 0.7 degrees per
		// second.
		_speed = _rotationSpeed + Random.Range(0f - _additionalRandomSpeed, _additionalRandomSpeed);
	}

	private void Update()
	{
		if (_cullingGroup.IsVisible(0) && !_stopRotation)
		{
			base.transform.Rotate(_rotationAxis, _speed * Time.deltaTime);
		}
	}
}
