/*
 * Moves a transform in local space by _translation over _translationTime seconds, then ends the
 * sequence. Awake resolves the target and records the start and end positions. OnEnable restarts
 * the clock and, unless _alwayUseSameStartPosition is set, records the positions again from where
 * the target is now. FixedUpdate interpolates between them using CalculateMovement, and subclasses
 * can override any of these steps.
 */
using UnityEngine;

public class TranslationSequence : SequentiableBehaviour
{
    public float _translationTime;
    public Vector3 _translation;
    public Transform _target;
    public bool _useAnimationCurve;
    /// <summary>
    /// When set, every run starts from the positions recorded in Awake, so repeated runs replay the
    /// same move instead of moving further each time.
    /// </summary>
    public bool _alwayUseSameStartPosition;
    public bool _useSmoothStep = true;
    public AnimationCurve _animationCurve;
    protected Vector3 _endPosition;
    private Vector3 _initialPosition;
    private float _startTime;

    protected virtual void Awake()
    {
        // If the assigned transform carries an ObjectTarget, the moved object becomes that
        // ObjectTarget's closest target, chosen only once, here.
        ObjectTarget component = _target.GetComponent<ObjectTarget>();
        if (component != null)
        {
            _target = component.GetClosestTarget(base.transform, float.MaxValue).transform;
        }

        _initialPosition = _target.localPosition;
        _endPosition = _target.localPosition + _translation;
    }

    protected virtual void OnEnable()
    {
        if (!_alwayUseSameStartPosition)
        {
            _initialPosition = _target.localPosition;
            _endPosition = _target.localPosition + _translation;
        }

        _startTime = Time.time;
    }

    protected virtual void FixedUpdate()
    {
        // Inside FixedUpdate, Time.time gives the fixed step time. For example, 0.5 s into a 2 s
        // move gives 0.25, which SmoothStep turns into 0.15625.
        float lerpValue = (Time.time - _startTime) / _translationTime;
        lerpValue = CalculateMovement(lerpValue);
        _target.localPosition = Vector3.Lerp(_initialPosition, _endPosition, lerpValue);
        // Vector3.Lerp clamps, so the target rests at the end position; the sequence ends once the
        // eased value reaches 1.
        if (lerpValue >= 1f)
        {
            EndSequence();
        }
    }

    protected virtual float CalculateMovement(float lerpValue)
    {
        // The curve is applied first, and SmoothStep is applied to its output.
        if (_useAnimationCurve)
        {
            lerpValue = _animationCurve.Evaluate(lerpValue);
        }

        if (_useSmoothStep)
        {
            lerpValue = Mathf.SmoothStep(0f, 1f, lerpValue);
        }

        return lerpValue;
    }
}
