/*
 * Blends the exploration camera's colour-grading lookup from a start texture to an end texture as
 * the boss loses health. The lookup component is found once and converted when this component is
 * enabled; an animation curve then maps lost health to intensity every frame.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ScaleLUTWithPawnRatio : MonoBehaviour
{
	public Pawn _bossPawn;

	public Texture2D _startLut;

	public Texture2D _endLut;

	public AnimationCurve _curve;

	private ColorCorrectionLookup _colorLut;

	private void OnEnable()
	{
		if (_colorLut == null)
		{
			_colorLut = GameUtil.ExplorationCamera.GetComponent<ColorCorrectionLookup>();
		}
		if (_colorLut != null)
		{
			string text = ((!(_startLut != null)) ? string.Empty : _startLut.name);
			string text2 = ((!(_endLut != null)) ? string.Empty : _endLut.name);
			_colorLut.Convert(_startLut, text, _endLut, text2, true);
		}
	}

	private void Update()
	{
		// Lerp from 1 to 0 by the health ratio gives the fraction of health lost: full health is
		// 0, half health 0.5 and zero health 1.
		float t = Mathf.Lerp(1f, 0f, _bossPawn.health / _bossPawn.maxHealth);
		_colorLut.intensity = _curve.Evaluate(t);
	}
}
