/*
 * Lets the parent rigidbody pass through platforms that enter this detector trigger. While
 * passthrough is on for a platform, collisions between it and the body's own colliders are
 * ignored. They are restored when the platform leaves the trigger. Subclasses decide when passing
 * is allowed and can enable passthrough for touched platforms directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class OneWayPlatformManager : MonoBehaviour
{
    protected Collider2D _detectorCollider;
    protected List<Collider2D> _rbColliders;
    protected Rigidbody2D _rigidbody;
    protected List<Collider2D> _canPassthroughs = new List<Collider2D>();
    protected List<Collider2D> _currentlyTouching = new List<Collider2D>();

    protected virtual void Awake()
    {
        _rigidbody = GetComponentInParent<Rigidbody2D>();
        _detectorCollider = GetComponent<Collider2D>();
        _rbColliders = new List<Collider2D>(_rigidbody.GetComponentsInChildren<Collider2D>());

        // Drops colliders whose layer is set to ignore layer 12 in the collision matrix, and drops
        // the detector itself, so only the body's colliding parts are toggled.
        _rbColliders.RemoveAll(p => Physics2D.GetIgnoreLayerCollision(p.gameObject.layer, 12));
        _rbColliders.Remove(_detectorCollider);
    }

    protected virtual bool CanPassthroughOnTrigger(Collider2D other)
    {
        // By default, passing is allowed only while rising faster than 0.1.
        return _rigidbody.velocity.y > 0.1f;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (CanPassthroughOnTrigger(other))
        {
            if(!_canPassthroughs.Contains(other))
            {
                EnablePassthrough(other);
            }
        }

        _currentlyTouching.Add(other);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        DisablePassthrough(other);

        _currentlyTouching.Remove(other);
    }

    public void EnablePassthrough(Collider2D other)
    {
        if(!_canPassthroughs.Contains(other))
        {
            foreach (Collider2D collider in _rbColliders)
            {
                Physics2D.IgnoreCollision(other, collider, true);
            }

            _canPassthroughs.Add(other);
        }
    }

    protected void DisablePassthrough(Collider2D other)
    {
        if (_canPassthroughs.Contains(other))
        {
            foreach (Collider2D collider in _rbColliders)
            {
                Physics2D.IgnoreCollision(other, collider, false);
            }

            _canPassthroughs.Remove(other);
        }
    }

    public bool IsPassingthrough()
    {
        return _canPassthroughs.Count > 0;
    }
}
