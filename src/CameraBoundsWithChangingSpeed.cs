/*
 * Camera bounds whose speed modifier moves linearly from its starting value to
 * _cameraEndSpeedModifier over _changeTime seconds after each enable; disabling restores the
 * starting value captured in Awake.
 */
using UnityEngine;

// Changes Camera Speed Modifer over time
public class CameraBoundsWithChangingSpeed : CameraBounds
{
    public float _cameraEndSpeedModifier = 1.0f;
    public float _changeTime = 2.0f;

    float _initialModifier;
    float _changeTimer = 0.0f;

    void Awake()
    {
        _initialModifier = _cameraSpeedModifier;
    }

    protected override void OnEnable()
    {
        _changeTimer = 0.0f;
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        // This is restored before the base call, so the decaying bound the controller creates on
        // removal records the starting modifier rather than the end one.
        _cameraSpeedModifier = _initialModifier;
        base.OnDisable();
    }

    void Update()
    {
        if (_changeTimer < _changeTime)
        {
            _changeTimer += Time.deltaTime;

            _cameraSpeedModifier = Mathf.Lerp(_initialModifier, _cameraEndSpeedModifier, _changeTimer / _changeTime);
        }
    }
}
