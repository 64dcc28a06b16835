/*
 * Activates every listed object when a health change leaves the target's pawn at zero health or
 * below. Because the handler is subscribed in OnEnable and removed in OnDisable, changes that
 * happen while the component is disabled are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableOnPawnDeath : MonoBehaviour
{
	public ObjectTarget _target;
	public List<GameObject> _objects;
	private Pawn _pawn;
	
	private void OnEnable()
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
	
	private void OnDisable()
	{
		if (_pawn != null)
		{
			_pawn.ValueChanged -= HealthChanged;
		}
	}
	
	private void HealthChanged(float healthChange, float newHealth)
	{
		if (enabled && _pawn.health <= 0)
		{
			foreach (GameObject go in _objects)
			{
				go.SetActive(true);
			}
		}
	}
}
