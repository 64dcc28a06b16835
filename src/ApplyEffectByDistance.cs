using UnityEngine;

/// <summary>
/// Each frame, measures the distance from this object to the closest target of
/// _distanceTargetObject (the player when it is left empty) and hands ApplyEffect an intensity
/// from 1 at _minDistance or closer down to 0 at _maxDistance or farther. For example, with 5 and
/// 25, a target 10 away gives 0.75.
/// </summary>
public abstract class ApplyEffectByDistance : MonoBehaviour
{
    public ObjectTarget _distanceTargetObject;
    public float _minDistance = 5f;
    public float _maxDistance = 25f;

    protected abstract void ApplyEffect(float intensity);

    protected virtual void Update()
    {
        GameObject target = _distanceTargetObject != null ? _distanceTargetObject.GetClosestTarget(transform) : GameUtil.PlayerObject;
        if (target == null)
        {
            return;
        }

        float distance = ((Vector2)(target.transform.position - transform.position)).magnitude;
        ApplyEffect(GetIntensity(distance));
    }

    public float GetIntensity(float distance)
    {
        // Equal distances give a hard edge: full intensity up to them, none past them.
        if (_maxDistance <= _minDistance)
        {
            return distance <= _minDistance ? 1f : 0f;
        }
        return 1f - Mathf.Clamp01((distance - _minDistance) / (_maxDistance - _minDistance));
    }
}
