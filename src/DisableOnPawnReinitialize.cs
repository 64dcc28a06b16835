/*
 * Deactivates every listed object each time the pawn under the target raises Reinitialize. The
 * handler is attached in Start only when a pawn is found, and it is removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableOnPawnReinitialize : MonoBehaviour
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
				_pawn.Reinitialize += Reinitialize;
			}
		}
	}
	
	private void OnDestroy()
	{
		if (_pawn != null)
		{
			_pawn.Reinitialize -= Reinitialize;
		}
	}
	
	private void Reinitialize()
	{
		foreach (GameObject go in _objects)
		{
			go.SetActive(false);
		}
	}
}
