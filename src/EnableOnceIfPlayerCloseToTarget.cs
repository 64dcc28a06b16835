/*
 * Activates the object the first time the player comes within range of the target. After that,
 * Update stops touching the object, so it stays active.
 */
using UnityEngine;

public class EnableOnceIfPlayerCloseToTarget : EnableIfCloseToTarget
{
	bool enabledOnce;
	
	protected override Vector2 GetTargetPosition()
	{
		return GameUtil.PlayerObject.transform.position;
	}

	protected override bool Condition()
	{
		if (base.Condition() && !enabledOnce)
		{
			enabledOnce = true;
			
			return true;
		}
		
		return false;
	}
	
	protected override void Update()
	{
		if (_objectToToggle != null && _target != null && !enabledOnce)
		{
			_objectToToggle.SetActive(Condition());
		}
	}
}
