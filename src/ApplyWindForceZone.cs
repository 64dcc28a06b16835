using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A trigger zone where wind pushes every body that has a PhysicsManager, through its external
/// force. The wind runs in a loop of phases: off for _offDuration, ramping up over _rampDuration,
/// at _maxForce for _maxForceDuration, ramping down over _rampDuration, then off again; the force
/// grows and falls linearly during the ramps. With _offDuration 0 the wind never stops and only
/// the first ramp up is played.
///
/// Events: _eventWindRampingUpDown when a ramp (up or down) starts, _eventWindMaxForce when the
/// full force is reached, _eventWindOff when the wind stops, and _eventWindActive(true) when the
/// wind leaves the off phase and (false) when it enters it.
///
/// A body gets the wind while one of its colliders is in the zone; when it leaves, or the zone is
/// disabled, the force this zone gave it is taken back.
/// </summary>
public class ApplyWindForceZone : MonoBehaviour
{
	[Serializable]
	public class WindActiveEvent : UnityEvent<bool> { }

	public enum WindPhase
	{
		OFF,
		RAMPING_UP,
		MAX_FORCE,
		RAMPING_DOWN
	}

	public Vector2 _maxForce = new Vector2(10f, 0f);
	public float _offDuration = 3f;
	public float _rampDuration = 1f;
	public float _maxForceDuration = 4f;
	public bool _startOff = true;

	public UnityEvent _eventWindRampingUpDown = new UnityEvent();
	public UnityEvent _eventWindMaxForce = new UnityEvent();
	public UnityEvent _eventWindOff = new UnityEvent();
	public WindActiveEvent _eventWindActive = new WindActiveEvent();

	private WindPhase _phase;
	private float _phaseTimer;
	private Vector2 _currentForce;
	private bool? _windActive;

	private Dictionary<PhysicsManager, Vector2> _appliedForces = new Dictionary<PhysicsManager, Vector2>();
	private Dictionary<PhysicsManager, int> _colliderCounts = new Dictionary<PhysicsManager, int>();

	void OnEnable()
	{
		_windActive = null;
		if (_startOff && _offDuration > 0f)
		{
			EnterPhase(WindPhase.OFF);
		}
		else
		{
			EnterPhase(WindPhase.RAMPING_UP);
		}
	}

	void OnDisable()
	{
		foreach (PhysicsManager manager in _colliderCounts.Keys)
		{
			RemoveForce(manager);
		}
		_colliderCounts.Clear();
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		PhysicsManager manager = GetPhysicsManager(other);
		if (manager == null)
		{
			return;
		}

		int count;
		_colliderCounts.TryGetValue(manager, out count);
		_colliderCounts[manager] = count + 1;
		if (count == 0)
		{
			ApplyForce(manager);
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		PhysicsManager manager = GetPhysicsManager(other);
		if (manager == null || !_colliderCounts.ContainsKey(manager))
		{
			return;
		}

		int count = _colliderCounts[manager] - 1;
		if (count > 0)
		{
			_colliderCounts[manager] = count;
			return;
		}

		_colliderCounts.Remove(manager);
		RemoveForce(manager);
	}

	void FixedUpdate()
	{
		_phaseTimer += Time.deltaTime;

		switch (_phase)
		{
			case WindPhase.OFF:
				if (_phaseTimer >= _offDuration)
				{
					EnterPhase(WindPhase.RAMPING_UP);
				}
				break;
			case WindPhase.RAMPING_UP:
				if (_phaseTimer >= _rampDuration)
				{
					EnterPhase(WindPhase.MAX_FORCE);
				}
				break;
			case WindPhase.MAX_FORCE:
				// With no off time the wind stays at full force.
				if (_offDuration > 0f && _phaseTimer >= _maxForceDuration)
				{
					EnterPhase(WindPhase.RAMPING_DOWN);
				}
				break;
			case WindPhase.RAMPING_DOWN:
				if (_phaseTimer >= _rampDuration)
				{
					EnterPhase(WindPhase.OFF);
				}
				break;
		}

		UpdateForce();
	}

	void EnterPhase(WindPhase phase)
	{
		_phase = phase;
		_phaseTimer = 0f;
		UpdateForce();

		switch (phase)
		{
			case WindPhase.OFF:
				_eventWindOff.Invoke();
				SetWindActive(false);
				break;
			case WindPhase.RAMPING_UP:
				_eventWindRampingUpDown.Invoke();
				SetWindActive(true);
				break;
			case WindPhase.RAMPING_DOWN:
				_eventWindRampingUpDown.Invoke();
				break;
			case WindPhase.MAX_FORCE:
				_eventWindMaxForce.Invoke();
				break;
		}
	}

	/// <summary>
	/// Tells _eventWindActive only of a change, and always once after each enable.
	/// </summary>
	void SetWindActive(bool active)
	{
		if (_windActive.HasValue && _windActive.Value == active)
		{
			return;
		}
		_windActive = active;
		_eventWindActive.Invoke(active);
	}

	void UpdateForce()
	{
		float strength;
		switch (_phase)
		{
			case WindPhase.RAMPING_UP:
				strength = _rampDuration > 0f ? Mathf.Clamp01(_phaseTimer / _rampDuration) : 1f;
				break;
			case WindPhase.MAX_FORCE:
				strength = 1f;
				break;
			case WindPhase.RAMPING_DOWN:
				strength = _rampDuration > 0f ? 1f - Mathf.Clamp01(_phaseTimer / _rampDuration) : 0f;
				break;
			default:
				strength = 0f;
				break;
		}

		_currentForce = _maxForce * strength;
		foreach (PhysicsManager manager in _colliderCounts.Keys)
		{
			ApplyForce(manager);
		}
	}

	/// <summary>
	/// Replaces this zone's share of the body's external force with the current wind, leaving what
	/// other sources added.
	/// </summary>
	void ApplyForce(PhysicsManager manager)
	{
		if (manager == null)
		{
			return;
		}

		Vector2 applied;
		_appliedForces.TryGetValue(manager, out applied);
		manager.externalForce = manager.externalForce - applied + _currentForce;
		_appliedForces[manager] = _currentForce;
	}

	void RemoveForce(PhysicsManager manager)
	{
		Vector2 applied;
		if (manager != null && _appliedForces.TryGetValue(manager, out applied))
		{
			manager.externalForce = manager.externalForce - applied;
		}
		_appliedForces.Remove(manager);
	}

	PhysicsManager GetPhysicsManager(Collider2D other)
	{
		if (other.attachedRigidbody == null)
		{
			return null;
		}
		return other.attachedRigidbody.GetComponent<PhysicsManager>();
	}
}
