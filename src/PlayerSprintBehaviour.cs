/*
 * A move behaviour that only starts while Sprint is held and terminates as soon as it is released.
 */
using UnityEngine;

public class PlayerSprintBehaviour : PlayerMoveBehaviour
{
	protected override void ExecuteInternal()
	{
		base.ExecuteInternal();

		if (_manager._controller.GetButton("Sprint") == false)
		{
			Terminate();
		}
	}

	public override bool CanExecute()
	{
		return _manager._controller.GetButton("Sprint") && base.CanExecute();
	}
}
