/*
 * On enable, compares the x positions of the closest source and target entries and activates the
 * right-side object when the target lies strictly to the right, otherwise the left-side one.
 */
using UnityEngine;

public class EnableBasedOnRelativePositionBetweenTargets : MonoBehaviour
{
    public ObjectTarget _positionSource;
    public ObjectTarget _positionTarget;
    public GameObject _enableIfTargetLeft;
    public GameObject _enableIfTargetRight;

    void OnEnable()
    {
        var source = _positionSource.GetClosestTarget(transform, float.MaxValue);
        var target = _positionTarget.GetClosestTarget(transform, float.MaxValue);
        float diffX = target.transform.position.x - source.transform.position.x;
        // Equal x counts as left.
        bool enableForTargetRight = diffX > 0;
        _enableIfTargetRight.SetActive(enableForTargetRight);
        _enableIfTargetLeft.SetActive(!enableForTargetRight);
    }
}
