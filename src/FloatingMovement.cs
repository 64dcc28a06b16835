/*
 * Bobs an object, or each of its children, back and forth along a direction, animating only what
 * is near the camera and visible to it. Start records rest positions and builds a culling group
 * with one bounding sphere per child, or one for the object itself. Update then moves each visible
 * item with a ping-pong lerp over level time. The culling group is enabled, disabled and disposed
 * along with the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloatingMovement : MonoBehaviour {

	public float _motionRange = 1;
	public float _motionSpeed = 1;
    public float _childrenFloatVariance; //how much the children should move out of sync
    public float _startingPosition = 0.5f;
    public Vector3 _direction = Vector3.up;
    public bool _useSmoothStep = true;
    public float _ignoreDistance = 70;

	[Tooltip("Tweak this value so that objects will be considered as larger to determine when they can initialize off screen")]
	public float _boundsOffset = 1f;
	
	Vector3 _initialPosition;
	Vector3 _halfChange;
    List<Vector3> _childrenPosition = new List<Vector3>();
    CullingGroup _cullingGroup;
    BoundingSphere[] _spheres;

	void Start () 
	{
		_initialPosition = transform.localPosition;
		// Half the range each way keeps the motion centered: a range of 2 along up moves from 1
		// below to 1 above the rest position.
		_halfChange = _direction * _motionRange * 0.5f;

        //prepare for culling
        _cullingGroup = new CullingGroup();
        tk2dCamera parallaxCamera = GameUtil.ExplorationCamera;
		// Uses the exploration camera's screen camera when one exists, otherwise the main camera.
		_cullingGroup.targetCamera = parallaxCamera ? parallaxCamera.ScreenCamera : Camera.main;

		if (transform.childCount > 0)
		{
			// With children, each child gets its own sphere and moves on its own, while the parent
			// stays put.
			_spheres = new BoundingSphere[transform.childCount];
			//ensure legacy scripts will work
			for (int i = 0; i < transform.childCount; i++)
			{
				_childrenPosition.Add(transform.GetChild(i).localPosition);
				// Sphere positions are world positions taken once here and do not follow later
				// moves. The radius is padded by the motion range.
				_spheres[i] = new BoundingSphere(transform.GetChild(i).position, 15f + _motionRange);
			}
		}
		else
		{
			_spheres = new BoundingSphere[1];
			tk2dBaseSprite sprite = GetComponentInChildren<tk2dBaseSprite>();
			float radius = 15f;
			Vector3 center = transform.position;
			if (sprite != null)
			{
				Bounds untrimmedBounds = sprite.GetUntrimmedBounds();
				Vector2 extents = untrimmedBounds.extents;
				// The radius is the larger padded half-extent times the absolute world scale.
				// Extents (3, 1), offset 1 and scale 2 give max(8, 4) = 8, and then the motion
				// range is added.
				radius = Mathf.Max((extents.x + _boundsOffset) * Mathf.Abs(transform.lossyScale.x), (extents.y + _boundsOffset) * Mathf.Abs(transform.lossyScale.y));
				// The bounds are in the sprite's local space, so their center is converted to
				// world space.
				center = transform.TransformPoint(untrimmedBounds.center);
			}
			_spheres[0] = new BoundingSphere(center, radius + _motionRange);
		}

        _cullingGroup.SetBoundingSpheres(_spheres);
        // The count limits how many spheres the group tests.
        _cullingGroup.SetBoundingSphereCount(_spheres.Length);
    }

    void OnEnable()
    {
        // On the first enable Start has not run yet, so the group may still be null.
        if (_cullingGroup != null)
        {
            _cullingGroup.enabled = true;
        }
    }

    void OnDisable()
    {
        if (_cullingGroup != null)
        {
            _cullingGroup.enabled = false;
        }
    }

    void OnDestroy()
    {
        if (_cullingGroup != null)
        {
            // The culling group holds engine resources that only Dispose releases.
            _cullingGroup.Dispose();
        }
    }

    void Update () 
	{
        tk2dCamera parallaxCamera = GameUtil.ExplorationCamera;
        Vector2 cameraPosition = parallaxCamera ? parallaxCamera.transform.position : Camera.main.transform.position;
        // Only x and y count, and comparing squared distances avoids a square root.
        if (((Vector2)transform.position - cameraPosition).sqrMagnitude < _ignoreDistance * _ignoreDistance)
        {
            // With a start of 0.5 and speed 1, at 0.7 seconds PingPong(1.2, 1) gives 0.8.
            // Smoothing then eases the ends.
            float lerp = Mathf.PingPong(_startingPosition + Time.timeSinceLevelLoad * _motionSpeed, 1);
            if (_useSmoothStep)
            {
                lerp = Mathf.SmoothStep(0f, 1f, lerp);
            }

            // Index 0 is the object's own sphere when there are no children.
            if(transform.childCount == 0 && _cullingGroup.IsVisible(0))
            {
                transform.localPosition = Vector3.Lerp(_initialPosition - _halfChange, _initialPosition + _halfChange, lerp);
            }

            //allow legacy scripts to work
            for (int i = 0; i < transform.childCount && i < _childrenPosition.Count; i++)
            {
                if (_cullingGroup.IsVisible(i))
                {
                    // Each child's phase is shifted by its index times the variance, and the shift
                    // is added after smoothing. With a variance of 0.25 and a lerp of 0.9, child 1
                    // uses PingPong(1.15, 1) = 0.85.
                    transform.GetChild(i).localPosition = Vector3.Lerp(_childrenPosition[i] - _halfChange, _childrenPosition[i] + _halfChange, Mathf.PingPong(i * _childrenFloatVariance + lerp, 1));
                }
            }
        }
    }
}
