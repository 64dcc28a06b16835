/*
 * Runs the base action, then asks PlatformManager to show the user profile.
 */
using UnityEngine;

public class OpenPlayerOptionsMenuAction : BaseMenuAction
{
	public override void Activate()
	{
		base.Activate();
		PlatformManager.Instance.ShowUserProfile( );
	}
}
