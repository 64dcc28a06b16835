/*
 * Drives the intensityBias of the exploration camera's ColorCorrectionLookup. A base value eases
 * toward 1 while active or ignored and toward 0 otherwise. While fully active and not ignored, the
 * base is multiplied by a looping curve value. The lookup component is searched for every frame
 * until it is found.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ExternalLutCorrection : MonoBehaviour
{
	public float _activationChangeLerpTime = 1;
	public bool _isActive;
	public bool _isIgnored;
	public AnimationCurve _activeLoop;
	public float _loopTime;

	float _additionalValue = 1;
	float _baseValue;
	float _curveValue;
	ColorCorrectionLookup _colorLut;

	public bool isActive
	{
		get
		{
			return _isActive;
		}
		set
		{
			_isActive = value;
		}
	}

	public bool isIgnored
	{
		get
		{
			return _isIgnored;
		}
		set
		{
			_isIgnored = value;
			if (!_isIgnored)
			{
				// Leaving the ignored state restarts the base from 0, so the effect fades back in.
				_baseValue = 0;
			}
		}
	}

	void Update()
	{
		if (_colorLut == null)
		{
			_colorLut = GameUtil.ExplorationCamera.GetComponent<ColorCorrectionLookup>();
		}

		if (_colorLut != null)
		{
			// With _activationChangeLerpTime 1, the base moves by at most 1 per second.
			_baseValue = Mathf.MoveTowards(_baseValue, (_isActive || _isIgnored) ? 1f : 0f, Time.deltaTime / _activationChangeLerpTime);

			if (!_isIgnored)
			{
				if (_isActive && _baseValue == 1)
				{
					// Repeat wraps the phase into [0, 1). With _loopTime 2, the phase advances 0.5
					// per second.
					_curveValue = Mathf.Repeat(_curveValue + (Time.deltaTime / _loopTime), 1);
					_additionalValue = _activeLoop.Evaluate(_curveValue);
				}
				else if(!_isActive && _baseValue == 0 && _curveValue != 0)
				{
					_curveValue = 0;
					_additionalValue = _activeLoop.Evaluate(_curveValue);
				}
			}
			else if(_additionalValue != 1)
			{
				// While ignored, the loop phase resets and the multiplier eases back to 1.
				_curveValue = 0;
				_additionalValue = Mathf.MoveTowards(_additionalValue, 1, Time.deltaTime / _activationChangeLerpTime);
			}

			_colorLut.intensityBias = _baseValue * _additionalValue;
		}
	}
}
