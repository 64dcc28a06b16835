using UnityEngine;

/// <summary>
/// A screen shake started by an animation event instead of by being enabled: each time the
/// character's sprite animator (found under the parent Rigidbody2D) reaches a frame event named
/// _eventName, the shake runs for _Time seconds at _intensity. VibrationManager reads the same
/// entries to rumble the pads on the same events.
/// </summary>
public class AnimationScreenShake : ScreenShake
{
    public string _eventName;

    private tk2dSpriteAnimator _animator;

    void Awake()
    {
        Rigidbody2D rigidbody = GetComponentInParent<Rigidbody2D>();
        if (rigidbody != null)
        {
            _animator = rigidbody.GetComponentInChildren<tk2dSpriteAnimator>();
        }
    }

    protected override void OnEnable()
    {
        if (_animator != null)
        {
            _animator.AnimationEventTriggered += AnimationTriggeredCallback;
        }
    }

    protected override void OnDisable()
    {
        if (_animator != null)
        {
            _animator.AnimationEventTriggered -= AnimationTriggeredCallback;
        }

        if (_isShaking)
        {
            StopShaking();
        }
    }

    void AnimationTriggeredCallback(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip, int frame, string eventName)
    {
        if (eventName == _eventName)
        {
            StartShaking();
        }
    }
}
