/*
 * Fires only through the damage timer, and only while _toggleFlag exists and is inactive;
 * activating the flag blocks later triggers.
 */
using UnityEngine;

public class FlinchSniperCooldownBehaviour : FlinchCooldownBehaviour
{
	public GameObject _toggleFlag;
	
	protected override bool ReceivedDamage ()
	{		
		if (base.ReceivedDamage () && _toggleFlag && !_toggleFlag.activeSelf)
		{
			_toggleFlag.SetActive (true);
			return true;
		}
		return false;
	}
	
	public override bool CanExecute ()
	{
		return ReceivedDamage ();
	}
}
