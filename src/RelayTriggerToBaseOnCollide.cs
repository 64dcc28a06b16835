/*
 * Forwards this object's trigger enter, stay and exit events, with its own collider, to every
 * BaseOnCollide on _relayTarget. Enters that arrive before Start or without a target are queued
 * and replayed when the relayTarget setter runs; Start calls that setter for a target set in the
 * editor. Stay and exit events with no target are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class RelayTriggerToBaseOnCollide : MonoBehaviour
{
	public GameObject _relayTarget;

	private BaseOnCollide[] _damageOnCollides;

	private List<Collider2D> _delayedCollision = new List<Collider2D>();

	private bool _isStarted;

	public GameObject relayTarget
	{
		get
		{
			return _relayTarget;
		}
		set
		{
			_relayTarget = value;
			// Re-reads the target's BaseOnCollide components, then replays the queued enters in
			// arrival order.
			_damageOnCollides = _relayTarget.GetComponents<BaseOnCollide>();
			foreach (Collider2D item in _delayedCollision)
			{
				OnTriggerEnter2D(item);
			}
			_delayedCollision.Clear();
		}
	}

	private void Start()
	{
		// Set before the setter runs, so replayed enters pass the _isStarted check instead of
		// being queued again.
		_isStarted = true;
		if (_relayTarget != null)
		{
			relayTarget = _relayTarget;
		}
	}

	protected virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (_relayTarget == null || !_isStarted)
		{
			_delayedCollision.Add(other);
			return;
		}
		BaseOnCollide[] damageOnCollides = _damageOnCollides;
		foreach (BaseOnCollide baseOnCollide in damageOnCollides)
		{
			baseOnCollide.RelayedOnTriggerEnter2D(other, GetComponent<Collider2D>());
		}
	}

	protected virtual void OnTriggerStay2D(Collider2D other)
	{
		if (!(_relayTarget == null))
		{
			BaseOnCollide[] damageOnCollides = _damageOnCollides;
			foreach (BaseOnCollide baseOnCollide in damageOnCollides)
			{
				baseOnCollide.RelayedOnTriggerStay2D(other, GetComponent<Collider2D>());
			}
		}
	}

	protected virtual void OnTriggerExit2D(Collider2D other)
	{
		if (!(_relayTarget == null))
		{
			BaseOnCollide[] damageOnCollides = _damageOnCollides;
			foreach (BaseOnCollide baseOnCollide in damageOnCollides)
			{
				baseOnCollide.RelayedOnTriggerExit2D(other, GetComponent<Collider2D>());
			}
		}
	}
}
