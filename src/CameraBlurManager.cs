/*
 * Fades the MotionBlur effect out over _smoothDisableTime seconds once DisableBlur is called, then
 * turns the component off when the amount reaches zero. EnableBlur cancels any fade in progress
 * and restores at once the amount captured in Awake.
 */
using UnityEngine;

using UnityStandardAssets.ImageEffects;

public class CameraBlurManager : MonoBehaviour
{
    public MotionBlur _motionBlur;
    public float _smoothDisableTime = 1.0f;

    bool _isDisabling = false;
    float _initialBlurValue;
    float _timer = 0.0f;

    void Awake()
    {
        _initialBlurValue = _motionBlur.blurAmount;
    }

    void Update()
    {
        if ( _isDisabling )
        {
            _timer += Time.deltaTime;

            // Lerp clamps the ratio, so once the timer passes the fade time the amount is exactly
            // zero and the check below fires.
            _motionBlur.blurAmount = Mathf.Lerp(_initialBlurValue, 0.0f, _timer / _smoothDisableTime);

            if ( _motionBlur.blurAmount == 0.0f )
            {
                _isDisabling = false;
                _motionBlur.enabled = false;
            }
        }
    }

    public void EnableBlur()
    {
        _motionBlur.blurAmount = _initialBlurValue;
        _isDisabling = false;
        _motionBlur.enabled = true;
    }

    public void DisableBlur()
    {
        _isDisabling = true;
        _timer = 0.0f;
    }
}
