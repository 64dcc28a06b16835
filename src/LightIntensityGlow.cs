/*
 * Moves each assigned light's intensity back and forth between _minIntensity and _maxIntensity,
 * one full sweep from minimum to maximum every 1/_glowRate seconds.
 */
using UnityEngine;

public class LightIntensityGlow : MonoBehaviour
{
    public Light[] _animatedLight = null;
    public float _minIntensity = 0.5f;
    public float _maxIntensity = 1.0f;
    public float _glowRate = 1.0f;
    public float _startingValue = -1;

    private float _glowTimer;

    private void Start()
    {
        if (_startingValue >= 0)
        {
            // A non-negative _startingValue starts the cycle at that intensity: with min 0.5, max
            // 1, start 0.75 and rate 2 the timer becomes 0.25, and PingPong(0.25 × 2 × 0.5, 0.5)
            // gives 0.25 above the minimum, 0.75.
            _startingValue = Mathf.Clamp(_startingValue, _minIntensity, _maxIntensity);
            float normalizedSelectedValue = (_startingValue - _minIntensity) / (_maxIntensity - _minIntensity);
            _glowTimer = normalizedSelectedValue / _glowRate;
        }
    }

    void Update()
    {
        float difference = _maxIntensity - _minIntensity;

        float glowIntensity = _minIntensity + Mathf.PingPong(_glowTimer * _glowRate * difference, difference);

        foreach (Light light in _animatedLight)
        {
            if (light != null)
            {
                light.intensity = glowIntensity;
            }
        }        

        _glowTimer += Time.deltaTime;
    }
}
