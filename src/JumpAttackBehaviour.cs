/*
 * Makes a grounded enemy jump straight up and land at its start height. The "StartImpulse" event
 * sets an upward velocity with random variance and hides the listed objects. The animation
 * switches to the down clip once vertical velocity falls below _downAnimationTreshold. On falling
 * back to the start height, the body is snapped there, stopped and the behaviour terminates,
 * re-enabling the objects.
 */
using UnityEngine;

public class JumpAttackBehaviour : CooldownBehaviour
{
    public float _impulseVariance = 0.15f;
    public string _upAnimation;
    public string _downAnimation;
    public float _initialImpulse;
    public float _downAnimationTreshold;
    public GameObject[] _disableWhileJumping;

    private Vector2 _initialPosition;
    private bool _isJumping;

    protected override void InitiateInternal()
    {
        base.InitiateInternal();

        _animationName = _upAnimation;
        _isJumping = false;

        _initialPosition = _rbProxy.position;
    }

    protected override void ExecuteInternal()
    {
        if ((_rbProxy.velocity.y < _downAnimationTreshold) && (_isJumping == true))
        {
            _animationName = _downAnimation;
        }
        else
        {
            _animationName = _upAnimation;
        }

        if (_isJumping == true)
        {
            // Requiring downward velocity as well as height keeps the jump from ending on launch
            // frames, when the body is still at the start height.
            if (_rbProxy.position.y <= _initialPosition.y)
            {
                if (_rbProxy.velocity.y < 0.0f)
                {                    
                    _rbProxy.position = _initialPosition;

                    _manager.physicsManager.ApplyExternalImpulse(Vector2.zero);

                    Terminate();
                }
            }
        }
    }

    public override bool CanTurn()
    {
        return false;
    }

    protected override void TerminateInternal()
    {
        // The objects are re-enabled even if the jump never started.
        foreach (GameObject go in _disableWhileJumping)
        {
            go.SetActive(true);
        }

        base.TerminateInternal();
    }

    protected override void EventTriggered(string eventName, string eventArg)
    {
        base.EventTriggered(eventName, eventArg);
        if (eventName == "StartImpulse")
        {
            // Lerp over Random.value gives a factor in [-variance, variance]. For example, impulse
            // 20 with 0.15 yields upward speeds from 17 to 23.
            _manager.physicsManager.ChangeVelocityInternal(Vector2.up * (_initialImpulse + _initialImpulse * Mathf.Lerp(-_impulseVariance, _impulseVariance, Random.value)));
            foreach (GameObject go in _disableWhileJumping)
            {
                go.SetActive(false);
            }

            _isJumping = true;
        }
    }
}
