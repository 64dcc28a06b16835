/*
 * Forwards this camera's OnPreRender to the actions registered on OnPreCameraRender, through
 * ActionDelegateOverride.Invoke.
 */
using UnityEngine;
using System;

public class RelayOnPreRender : MonoBehaviour
{
	public ActionDelegate<Action> OnPreCameraRender = new ActionDelegate<Action>();

    private void OnPreRender()
    {
		ActionDelegateOverride.Invoke(OnPreCameraRender);
    }
}
