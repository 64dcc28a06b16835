/*
 * Adds its own ScreenShake with no duration, so it runs until disabled. ApplyEffect maps the 0..1
 * intensity from the base class onto _minIntensity.._maxIntensity.
 */
using UnityEngine;

public class ScreenShakeByDistance : ApplyEffectByDistance
{
    private ScreenShake _screenshake;
    
    public float _minIntensity;
    public float _maxIntensity;
   
    protected virtual void Awake()
    {
        _screenshake = gameObject.AddComponent<ScreenShake>();
        _screenshake._Time = 0;
        _screenshake._intensity = _minIntensity;
        
        // AddComponent has already enabled the shake with default settings, scheduling a stop
        // after 1 s. Toggling it off and on runs StopShaking and StartShaking again with _Time 0
        // and the new intensity.
        _screenshake.enabled = false;
        _screenshake.enabled = true;
    }

    protected override void ApplyEffect(float intensity)
    {
        // Mathf.Lerp clamps the input. For example, 0.5 with a range of 0.1..0.5 gives 0.3.
        float newIntensity = Mathf.Lerp(_minIntensity, _maxIntensity, intensity);
        _screenshake._intensity = newIntensity;
        _screenshake.ChangeUsedIntensity(newIntensity);
    }
}
