/*
 * Deactivates every listed object when a health change leaves the pawn found under the target at
 * zero health or below. The handler is attached in Start only if a pawn is found, and it is
 * detached in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableOnPawnDeath : MonoBehaviour
{
	public ObjectTarget _target;
	public List<GameObject> _objects;
	private Pawn _pawn;
	
	private void Start()
	{
		if (_target != null)
		{
			_pawn = _target.GetTarget().GetComponentInChildren<Pawn>();
			
			if (_pawn != null)
			{
				_pawn.ValueChanged += HealthChanged;
			}
		}
	}
	
	private void OnDestroy()
	{
		if (_pawn != null)
		{
			_pawn.ValueChanged -= HealthChanged;
		}
	}
	
	private void HealthChanged(float healthChange, float newHealth)
	{
		// The check reads the pawn's health field, not the newHealth argument.
		if (_pawn.health <= 0)
		{
			foreach (GameObject go in _objects)
			{
				go.SetActive(false);
			}
		}
	}
}
