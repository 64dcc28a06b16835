/*
 * Keeps the base controller's enable and disable handling, but sets corruption intensity from the
 * pawn's lost share of health instead of distance.
 */
using UnityEngine;

public class CorruptionIntensityOverPawnDamage : CorruptionIntensityController
{
	public Pawn _pawn;

	public float _modifier = 1;

	// Update is called once per frame
	protected override void Update () 
	{
		if(_delayUpdate)
		{
			_delayUpdate = false;
			return;
		}

		float distance = _pawn.health / _pawn.maxHealth ;

		float intensity = Mathf.Lerp(1, 0, distance); 

		_animator.Play("CorruptionActive", -1, intensity * _modifier);
		

	}
}
