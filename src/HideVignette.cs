/*
 * On Start, asks the vignette manager to fade out the chosen vignette over _fadeTime after waiting
 * _timeBeforeFade.
 */
using UnityEngine;

public class HideVignette : MonoBehaviour
{
	public VignetteManager.VignetteType _type;
	public float _fadeTime;
	public float _timeBeforeFade;

	private void Start()
	{
		GameUtil.VignetteManager.FadeOutVignette(this._type, this._fadeTime, this._timeBeforeFade);
	}
}
