/*
 * While flying and off cooldown, fires a hook at a random spot near the closest target's predicted
 * position. It tries up to 30 raycasts to find a surface not tagged NonStickySurface.
 * ExecuteInternal works in two phases. First a tracer travels to the hit point at
 * _hookTravelSpeed. Then the body is pulled there at _travelSpeed, with velocity-matched sprite
 * rotation and a wall-landing object. On termination, facing becomes the surface normal and the
 * cooldown starts, using _groundCooldown for floor-like surfaces.
 */
using System;
using UnityEngine;

public class StickyHookBehaviour : CooldownBehaviour
{
	public ObjectTarget _target;
	public float _maxHookLength = 50;
	public float _hookTravelSpeed = 100;
	public float _travelSpeed = 50;
	public float _leadTime;
	public float _aimRadius = 10f;
	public float _minDistanceFromPlayer = 10f;
	public float _minimumTravelDistance = 5f;
	public float _groundCooldown = 1f;

	public string _shootAnim;
	public string _travelAnim;
	public MultipartHorizontalSprite _hookObject;
	public GameObject _hookWallLandObject;

	bool _isTracerTraveling;
	Vector2 _targetPosition;
	Vector2 _tracerPosition;
	Vector2 _travelDirection;
	Vector2 _finalDirection;

	RotateToMatchVelocity _rotateToMatchVelocity;

	protected override void Awake()
	{
		base.Awake();

		// The rotation component stays disabled until the pull phase begins.
		this._rotateToMatchVelocity = this.gameObject.AddComponent<RotateToMatchVelocity>();
		this._rotateToMatchVelocity._baseDirection = Vector2.right;
		this._rotateToMatchVelocity._inverseRotationWhenOpposed = true;
		this._rotateToMatchVelocity._sprite = this._sprite;
		this._rotateToMatchVelocity.enabled = false;
		this._rotateToMatchVelocity._onlyRotateSprite = true;
	}

	protected override void InitiateInternal()
	{
		if (this._hookWallLandObject)
		{
			// Detached from the body so it can stay at the wall point while the body moves.
			this._hookWallLandObject.transform.parent = this._rbProxy.transform.parent;
			this._hookWallLandObject.SetActive(false);
		}
		this._hookObject.gameObject.SetActive(true);

		this._hookObject._targetLength = 0;

		this._direction = this._lastActiveDirection;
		this._isTracerTraveling = true;
		this._tracerPosition = _rbProxy.position;

		this._rotateToMatchVelocity.enabled = false;

		this._animationName = this._shootAnim;

		bool hasFoundSpot = false;

		bool forceAnyPosition = false;

		// Up to 30 attempts. From i=21 onward, the aim points are random spots within one unit of
		// this body instead of near the target.
		for (int i = 0; i < 30 && !hasFoundSpot; i++)
		{
			var tracker = this._target.GetClosestTarget(this.transform, float.MaxValue).GetComponent<Rigidbody2D>();

			if (!forceAnyPosition)
			{
				// Aim point = target position + random offset within _aimRadius +
				// velocity*_leadTime. Example: a target at (0,0) moving at (10,0) with lead 0.5 is
				// aimed at around (5,0).
				this._targetPosition = tracker.position + UnityEngine.Random.insideUnitCircle * this._aimRadius + tracker.velocity * this._leadTime;
			}
			else
			{
				this._targetPosition = this._rbProxy.position + UnityEngine.Random.insideUnitCircle;
			}

			var directionToTarget = ((Vector2)this._targetPosition - this._rbProxy.position).normalized;

			// The ray starts one unit out from the body along the aim direction and reaches
			// _maxHookLength on the hook-shot layer.
			var hit = Physics2D.Raycast(this._rbProxy.position + directionToTarget, directionToTarget, _maxHookLength, GameUtil.GetLayerMaskFromLayer((int)LayerType.HOOK_SHOT));

			if (hit.collider != null)
			{
				// A hit is rejected if either its attached rigidbody or the collider itself is
				// tagged NonStickySurface.
				if (hit.collider.attachedRigidbody == null || hit.collider.attachedRigidbody.tag != "NonStickySurface")
				{
					if (hit.collider.tag != "NonStickySurface")
					{

						// These values are stored before the distance checks, so the last sticky
						// hit is kept even when it fails them.
						this._targetPosition = hit.point;
						this._finalDirection = hit.normal;
						this._travelDirection = directionToTarget;

						// The hit must be farther than _minimumTravelDistance from the ray start.
						// The landing spot must also be more than _minDistanceFromPlayer from the
						// target.
						if (hit.distance > this._minimumTravelDistance && Vector2.Distance(tracker.position, this._targetPosition) > this._minDistanceFromPlayer)
						{
							hasFoundSpot = true;
						}
					}
				}
			}

			if (i == 20)
			{
				forceAnyPosition = true;
			}
		}

		if (!hasFoundSpot)
		{
			// With no spot found, the behaviour ends without base initiation; TerminateInternal
			// still starts the cooldown.
			this.Terminate();
		}
		else
		{
			base.InitiateInternal();
		}
	}

	protected override void ExecuteInternal()
	{
		if (this._isTracerTraveling)
		{
			base.ExecuteInternal();

			Vector2 toTarget = this._targetPosition - this._tracerPosition;

			// The step is clamped to the remaining distance, so the tracer lands exactly on the
			// target.
			this._tracerPosition += toTarget.normalized * Mathf.Min(Time.deltaTime * this._hookTravelSpeed, toTarget.magnitude);

			if (Vector2.Distance(this._tracerPosition, this._targetPosition) <= 0.0001f)
			{
				this._isTracerTraveling = false;
			}
		}
		else
		{
			// When the body is less than one frame of travel away, it is snapped onto the target
			// instead of moving.
			bool aboutToReachTarget = Vector2.Distance(this._targetPosition, this._rbProxy.position) < this._travelSpeed * Time.deltaTime;

			if (aboutToReachTarget)
			{
				this._rbProxy.position = this._targetPosition;
				this._manager.physicsManager.ChangeVelocityInternal(Vector2.zero);

				this._rotateToMatchVelocity.enabled = false;

				this.Terminate();
				return;
			}
			else
			{
				this._manager.physicsManager.ChangeVelocityInternal((this._targetPosition - this._rbProxy.position).normalized * this._travelSpeed);

				// This block runs once, at the start of the pull phase, because the rotation
				// component is enabled inside it.
				if (!this._rotateToMatchVelocity.enabled)
				{
					if (this._hookWallLandObject)
					{
						this._hookWallLandObject.SetActive(true);

						this._hookWallLandObject.transform.rotation = Quaternion.FromToRotation(Vector2.right, -_rbProxy.velocity);

						this._hookWallLandObject.transform.position = this._tracerPosition;
					}

					this._rotateToMatchVelocity.enabled = true;

					this._animationName = this._travelAnim;
					this._direction = this._travelDirection;
					this._lastActiveDirection = this._direction;
				}
			}
		}

		// Hook length and angle are measured from where the hook object will be after this frame's
		// movement to the tracer.
		Vector2 difference = (this._tracerPosition - ((Vector2)this._hookObject.transform.position + this._rbProxy.velocity * Time.deltaTime));

		this._hookObject._targetLength = difference.magnitude;

		// The hook sprite extends along its local left axis.
		this._hookObject.transform.rotation = Quaternion.FromToRotation(Vector2.left, difference);
	}

	protected override void TerminateInternal()
	{
		this._direction = this._finalDirection;
		this._lastActiveDirection = this._finalDirection;

		if (this._hookWallLandObject)
		{
			this._hookWallLandObject.transform.parent = this._rbProxy.transform;
			this._hookWallLandObject.SetActive(false);
		}

		this._rotateToMatchVelocity.enabled = false;
		this._hookObject.gameObject.SetActive(false);

		// _groundCooldown replaces _cooldown only for this StartCooldown call; the configured
		// value is restored afterwards.
		float prevCooldown = _cooldown;

		// A normal within 60 degrees of straight up (dot > 0.5) counts as ground.
		if (Vector2.Dot(this._finalDirection, Vector2.up) > 0.5f)
		{
			this._cooldown = this._groundCooldown;
		}

		this.StartCooldown();

		this._cooldown = prevCooldown;
	}

	public override bool CanExecute()
	{
		return _manager.physicsManager._isFlying && base.CanExecute();
	}
}
