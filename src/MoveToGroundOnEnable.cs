/*
 * Snaps the object onto the first ground found straight below it, at Start and at each later
 * enable. It keeps the collider's bottom on the surface, adds a base plus random offset, and can
 * tilt the object to match the slope. When no ground is found within range, a chosen object is
 * destroyed or only deactivated.
 */
using UnityEngine;

public class MoveToGroundOnEnable : MonoBehaviour
{
    public LayerType _raycastMask = LayerType.COLLIDE_ENVRIONMENT_ONLY;
    public float _destroyRange = -1;
    public Vector2 _baseOffset = new Vector2(0, 0);
    public Vector2 _randomOffset = new Vector2(0, 0);
    public Rigidbody2D _rigidbody;
    public Collider2D _collider;
    public GameObject _destroyIfOutsideRange;
    public bool _onlyDisable;
    public bool _rotateToMatchSlope;
    public LayerMask _requireTouchingMask;

    bool _isInitialized;

    public RaycastHit2D GetGroundHit(Vector2 startPoint, float range)
    {
        RaycastHit2D hit = Physics2D.Raycast(startPoint, Vector2.down, (range > 0) ? range : float.MaxValue, GameUtil.GetLayerMaskFromLayer((int) _raycastMask));
        // With a touch mask set, a hit whose point doesn't overlap that mask becomes an empty hit,
        // which MoveToGround treats as no ground.
        if (_requireTouchingMask.value != 0 && Physics2D.OverlapPoint(hit.point, _requireTouchingMask) == null)
        {
            hit = new RaycastHit2D();
        }
        return hit;
    }

    void MoveToGround()
    {
        Vector2 position = transform.position;
        RaycastHit2D hit = GetGroundHit(position, _destroyRange);
        // This is the gap from the pivot to the collider's bottom. For example, a pivot at y 2
        // with the bounds bottom at 1.5 places the pivot 0.5 above the hit.
        float collisionSpace = _collider != null ? (position.y - _collider.bounds.min.y) : 0;
        Vector2 offset = _baseOffset + Vector2.Lerp(Vector2.zero, _randomOffset, Random.value);
        bool didHit = false;
        if (hit.collider != null)
        {
            Vector2 newPosition = hit.point + collisionSpace * Vector2.up + offset;
            transform.position = newPosition;
            if (_rotateToMatchSlope)
            {
                transform.rotation = Quaternion.FromToRotation(Vector2.up, hit.normal);
            }
            didHit = true;
        }

        if (!didHit && _destroyIfOutsideRange != null)
        {
            if (_onlyDisable)
            {
                _destroyIfOutsideRange.SetActive(false);
            }
            else
            {
                Destroy(_destroyIfOutsideRange);
            }
        }
    }

    void Start()
    {
        MoveToGround();
        // OnEnable runs before Start, so this flag keeps the first enable from moving the object
        // twice.
        _isInitialized = true;
    }

    void OnEnable()
    {
        if (_isInitialized)
        {
            MoveToGround();
        }
    }
}
