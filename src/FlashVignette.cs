/*
 * Shows the configured vignette each time this object is enabled; the two shield-break types first
 * hide their matching shield-damage vignette.
 */
using UnityEngine;

public class FlashVignette : MonoBehaviour
{
	public VignetteManager.VignetteType _type;

	private void OnEnable()
	{
		if(this._type == VignetteManager.VignetteType.SHIELD_BREAK)
		{
			GameUtil.VignetteManager.HideVignette(VignetteManager.VignetteType.SHIELD_DMG);
		}
		else if(this._type == VignetteManager.VignetteType.CORRUPTED_SHIELD_BREAK)
		{
			GameUtil.VignetteManager.HideVignette(VignetteManager.VignetteType.CORRUPTED_SHIELD_DMG);
		}
		GameUtil.VignetteManager.ShowVignette(this._type);
	}
}
