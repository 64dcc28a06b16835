/*
 * Supplies a target object, either the player from GameUtil or the first object found with _tag.
 * The target is looked up on first request and then cached.
 */
using UnityEngine;

public class TagTarget : ObjectTarget
{
    public string _tag;
    public bool _useFirstPlayerAsTarget;
    
    private GameObject _target;

    public override GameObject GetTarget()
    {
        // Unity's null check is also true for a destroyed object, so a destroyed target is looked
        // up again.
        if (_target == null)
        {
            if (_useFirstPlayerAsTarget)
            {
                _target = GameUtil.PlayerObject;
            }
            else
            {
                // Returns null when no active object has the tag, so the search repeats on the
                // next call.
                _target = GameObject.FindGameObjectWithTag(_tag);
            }
        }

        return _target;
    }
    
    /// <summary>
    /// Ignores the source and distance and returns the same cached object as GetTarget.
    /// </summary>
    public override GameObject GetClosestTarget(Transform requestSource, float maxDistance)
    {
        if (_target == null)
        {
            if (_useFirstPlayerAsTarget)
            {
                _target = GameUtil.PlayerObject;
            }
            else
            {
                _target = GameObject.FindGameObjectWithTag(_tag);
            }
        }

        return _target;
    }
}
