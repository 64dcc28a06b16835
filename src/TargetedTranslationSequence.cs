/*
 * Moves an object over _translationTime seconds from where it was when enabled toward the closest
 * target plus _offset, then ends the sequence. The target is looked up again every frame, so the
 * end point follows it if it moves. The moving object keeps its own z.
 */
using UnityEngine;

public class TargetedTranslationSequence : SequentiableBehaviour
{
    public float _translationTime;
    public ObjectTarget _objectTarget;
    public Transform _translatingObject;
    public Vector2 _offset;
    public bool _useAnimationCurve;
    public bool _useSmoothStep = true;
    public AnimationCurve _animationCurve;
    private Vector2 _initialPosition;
    private float _startTime;

    private void OnEnable()
    {
        _initialPosition = _translatingObject.position;
        _startTime = Time.time;
    }

    private void Update()
    {
        // Fraction of the time elapsed; for example, 1 s into a 2 s move gives 0.5. It is not
        // clamped here, but Vector2.Lerp clamps it.
        float num = (Time.time - _startTime) / _translationTime;
        if (_useAnimationCurve)
        {
            num = _animationCurve.Evaluate(num);
        }

        if (_useSmoothStep)
        {
            num = Mathf.SmoothStep(0f, 1f, num);
        }

        Vector2 vector = Vector2.Lerp(_initialPosition, (Vector2)_objectTarget.GetClosestTarget(base.transform, float.MaxValue).transform.position + _offset, num);
        _translatingObject.position = new Vector3(vector.x, vector.y, _translatingObject.position.z);
        // When the curve is used, the sequence ends only once the final value reaches 1.
        // SmoothStep returns 1 for any input of 1 or more.
        if (num >= 1f)
        {
            EndSequence();
        }
    }
}
