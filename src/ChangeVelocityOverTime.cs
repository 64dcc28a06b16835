/*
 * Ramps the parent Rigidbody2D's speed from an initial value to a random final value over a set
 * time, keeping its direction, then turns itself off.
 */
using UnityEngine;

public class ChangeVelocityOverTime : MonoBehaviour
{
    public float _initialVelocity;
    public float _minFinalVelocity;
    public float _maxFinalVelocity;
    public float _changeTime;
    private float _finalVelocity;
    private float _changeTimer;
    private Rigidbody2D _rigidbody;

    void Start()
    {
        _rigidbody = GetComponentInParent<Rigidbody2D>();
        _rigidbody.velocity = _rigidbody.velocity.normalized * _initialVelocity;
        // The final speed is picked once, uniformly between the minimum and maximum fields.
        _finalVelocity = Mathf.Lerp(_minFinalVelocity, _maxFinalVelocity, Random.value);
    }

    void Update()
    {
        _changeTimer += Time.deltaTime;
        if (_changeTimer < _changeTime)
        {
            // Example: initial 10, final 4 and change time 2 give a speed of 7 after 1 second.
            _rigidbody.velocity = _rigidbody.velocity.normalized * Mathf.Lerp(_initialVelocity, _finalVelocity, Mathf.Clamp01(_changeTimer / _changeTime));
        }
        else
        {
            _rigidbody.velocity = _rigidbody.velocity.normalized * _finalVelocity;
            // Disabling stops Update, so the final speed is set once and not held afterward.
            enabled = false;
        }
    }
}
