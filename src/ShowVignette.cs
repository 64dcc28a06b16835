/*
 * At Start, fades in the chosen vignette type once through GameUtil's VignetteManager, using the
 * set fade time and delay.
 */
using UnityEngine;

public class ShowVignette : MonoBehaviour
{
	public VignetteManager.VignetteType _type;

	public float _fadeTime;

	public float _timeBeforeFade;

	private void Start()
	{
		GameUtil.VignetteManager.FadeInVignette(_type, _fadeTime, _timeBeforeFade);
	}
}
