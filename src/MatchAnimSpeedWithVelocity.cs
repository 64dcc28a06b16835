/*
 * Scales the sprite animation's clip rate with the parent rigidbody's speed, relative to the rate
 * read at Start.
 */
using UnityEngine;

public class MatchAnimSpeedWithVelocity : MonoBehaviour
{
    public float _minSpeed = 0;
    public float _maxSpeed = 3;
    public float _maxFpsModifier = 0.3f;
    public float _minFpsModifier = 1.5f;

    tk2dSpriteAnimator _animator;
    Rigidbody2D _rigidbody;

    float _baseFps;

    void Start()
    {
        _rigidbody = GetComponentInParent<Rigidbody2D>();
        _animator = _rigidbody.GetComponentInChildren<tk2dSpriteAnimator>();
        _baseFps = _animator.ClipFps;
    }

    void Update()
    {
        // Speed maps to 0..1 between min and max. With the defaults, speed 1.5 gives 0.5, so the
        // rate becomes base times 0.9.
        _animator.ClipFps = _baseFps * Mathf.Lerp(_maxFpsModifier, _minFpsModifier, Mathf.Clamp((_rigidbody.velocity.magnitude - _minSpeed) / (_maxSpeed - _minSpeed), 0, 1));
    }
}
