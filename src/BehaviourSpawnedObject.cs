/*
 * Sets up a spawned object once, in Start, using the BehaviourManager assigned by its spawner. It
 * gives the parent Rigidbody2D a velocity aimed at the behaviour target, along the manager's last
 * active direction, or left or right only. It mirrors the object when that direction points left,
 * and links a child Pawn to the spawner's Pawn.
 */
using UnityEngine;

public class BehaviourSpawnedObject : MonoBehaviour
{
    public float _velocity;
    public bool _useBehaviourTargetForDirection;
    public bool _flipWhenGoingLeft;
    public bool _useOnlyParentXDirection;
    public float _maxVariationFromDirection = -1;
    /// <summary>
    /// Assigned through parentBehaviourManager before Start. If it is still null, Start does
    /// nothing at all.
    /// </summary>
    protected BehaviourManager _parent;

    protected virtual void Start()
    {
        if (_parent == null)
        {
            return;
        }

        var rb = GetComponentInParent<Rigidbody2D>();

        if (_velocity != 0 && rb != null)
        {
            if (_useBehaviourTargetForDirection)
            {
                var dir = (_parent.behaviourTarget - rb.position).normalized;

                var dot = Vector2.Dot(dir, _parent.lastActiveDirection.normalized);

                // A negative limit accepts any aim. Otherwise, with a limit of 0.3, a target
                // direction whose dot product with the last direction exceeds 0.7 is used as is.
                // Any other direction is replaced by a point 30% of the way from the last
                // direction toward it.
                if(_maxVariationFromDirection < 0 || dot > (1 - _maxVariationFromDirection))
                    rb.velocity = _velocity * dir;
                else
                    rb.velocity = _velocity * Vector2.Lerp(_parent.lastActiveDirection, dir, _maxVariationFromDirection);
                
            }
            else if (_useOnlyParentXDirection)
            {
                // Only the sign of the horizontal direction counts, and Mathf.Sign of 0 is 1, so a
                // zero x fires to the right.
                rb.velocity = _velocity * Vector2.right * Mathf.Sign(_parent.lastActiveDirection.x);
            }
            else
            {
                rb.velocity = _velocity * _parent.lastActiveDirection;
            }

        }

        if (_flipWhenGoingLeft)
        {
            if (_parent.lastActiveDirection.x < 0.0f)
            {
                gameObject.transform.localScale = new Vector3(-gameObject.transform.localScale.x, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
            }
        }

        var pawn = GetComponentInChildren<Pawn>();
        if (pawn != null && parentBehaviourManager != null)
        {
            // The owner is the Pawn found under the Rigidbody2D that holds the spawner's
            // BehaviourManager.
            pawn.pawnOwner = parentBehaviourManager.GetComponentInParent<Rigidbody2D>().GetComponentInChildren<Pawn>();
        }
    }

    public BehaviourManager parentBehaviourManager
    {
        get
        {
            return _parent;
        }
        set 
        {
            _parent = value;
        }
    }
}
