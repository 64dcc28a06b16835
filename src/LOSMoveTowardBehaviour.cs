/*
 * Moves toward a target only while line of sight holds. Wall contact in the facing direction
 * clears sight at once; otherwise a linecast refreshes the cached result when more than 0.2
 * seconds have passed. Losing sight terminates the move, and CanExecute also requires no wall
 * contact.
 */
using UnityEngine;

public class LOSMoveTowardBehaviour : MoveTowardTargetBehaviour
{
    private float _lastLineOfSightUpdate;

    private const float LINE_OF_SIGHT_UPDATE_RATE = 0.2f;

    private bool _hasLineOfSight = true;

    protected override void Awake()
    {
        // Backdating the last check by a random fraction of the rate staggers the linecasts across
        // instances.
        _lastLineOfSightUpdate = Time.timeSinceLevelLoad - UnityEngine.Random.value * LINE_OF_SIGHT_UPDATE_RATE;
        base.Awake();
    }

    bool HasLineOfSight()
    {
        if (_direction.x > 0 && _manager.physicsManager.isTouchingRightWall)
        {
            _hasLineOfSight = false;
            _lastLineOfSightUpdate = Time.timeSinceLevelLoad;
        }
        else if (_direction.x < 0 && _manager.physicsManager.isTouchingLeftWall)
        {
            _hasLineOfSight = false;
            _lastLineOfSightUpdate = Time.timeSinceLevelLoad;
        }
        else if (Time.timeSinceLevelLoad - _lastLineOfSightUpdate > LINE_OF_SIGHT_UPDATE_RATE)
        {
            GameObject target = _target.GetClosestTarget(transform, float.MaxValue);
            // The mask uses layer 14 when the enemy is below the target and layer 16 otherwise.
            int groundLayerMask = (transform.position.y < target.transform.position.y) ? GameUtil.GetLayerMaskFromLayer(14) : GameUtil.GetLayerMaskFromLayer(16);
            RaycastHit2D result = Physics2D.Linecast((Vector2)transform.position, (Vector2)target.transform.position, groundLayerMask);
            // Sight is clear only when the linecast hits nothing; the result holds until the next
            // refresh.
            _hasLineOfSight = (result.collider == null);
            _lastLineOfSightUpdate = Time.timeSinceLevelLoad;
        }
        return _hasLineOfSight;
    }

    protected override void ExecuteInternal()
    {
        if (HasLineOfSight() == true)
        {
            base.ExecuteInternal();
        }
        else
        {
            Terminate();
        }
    }

    public override bool CanExecute()
    {
        return base.CanExecute() && HasLineOfSight() && _manager.physicsManager.isTouchingWall == false;
    }
}
