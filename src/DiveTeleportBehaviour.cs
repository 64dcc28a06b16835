/*
 * Makes the monster dive away and resurface near its target. When the dive animation completes,
 * the listed objects are hidden, and TryComeOut starts repeating after _diveMinimumTime at an
 * interval between 1 and 1.5 s. Each call only raises a flag. The next ExecuteInternal computes a
 * teleport point and moves there, then terminates, only if that point overlaps
 * _requiredTeleportMask; otherwise it waits for the next call. Termination shows the objects again
 * and cancels pending invokes.
 */
using UnityEngine;

public class DiveTeleportBehaviour : TeleportInFrontOfTargetBehaviour
{
	public float _diveMinimumTime;
	public GameObject[] _disableWhileUnder;
	public LayerMask _requiredTeleportMask;

	public float _randomCooldown = 2f;

	private float _initialCooldown;
	private bool _checkTeleport;

	protected override void Awake ()
	{
		// The base cooldown is captured once and randomized on every start; for example, 3 + 0.5 ×
		// 2 gives 4 seconds.
		_initialCooldown = _cooldown;
		_cooldown = _initialCooldown + UnityEngine.Random.value*_randomCooldown;
		
		base.Awake ();
	}

	protected override void OnDisable()
	{
		CancelInvoke ();

		base.OnDisable();
	}

	protected override void InitiateInternal()
	{
		_cooldown = _initialCooldown + UnityEngine.Random.value*_randomCooldown;
		
		base.InitiateInternal();

		_manager.physicsManager._isFlying = true;
		_checkTeleport = false;
	}

	protected override void ExecuteInternal()
	{
		base.ExecuteInternal();

		if (_checkTeleport)
		{
			_checkTeleport = false;
			Vector2 result = GetTeleportPoint (0f, GameUtil.GetLayerMaskFromLayer (16));

			if (Physics2D.OverlapPoint (result, _requiredTeleportMask) != null)
			{
				_rbProxy.transform.position = new Vector3 (result.x, result.y, _rbProxy.transform.position.z);
				Terminate ();
			}
		}
	}

	protected override void TerminateInternal()
	{
		foreach (GameObject go in _disableWhileUnder)
		{
			go.SetActive (true);
		}

		_manager.physicsManager._isFlying = false;

		base.TerminateInternal();
		CancelInvoke ();
	}

	void TryComeOut()
	{
		_checkTeleport = true;
	}

	protected override void AnimationComplete()
	{
		foreach (GameObject go in _disableWhileUnder)
		{
			go.SetActive (false);
		}

		// The repeat interval is chosen once per dive, not per attempt.
		InvokeRepeating ("TryComeOut", _diveMinimumTime, Mathf.Lerp (1f, 1.5f, UnityEngine.Random.value));
	}

	protected override bool IsDistanceAcceptable ()
	{
		GameObject target = _targetObject.GetClosestTarget (transform, float.MaxValue);

		if (target != null)
		{
			float distance = (target.transform.position-transform.position).sqrMagnitude;
			// Comparing squared values avoids a square root; for example, a range of 5 requires a
			// squared distance below 25.
			return distance < (_rangeToTeleport*_rangeToTeleport);
		}

		return false;
	}
}
