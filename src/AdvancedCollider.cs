using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A group of colliders whose shapes other parts change while the object plays (enabling,
/// disabling, moving or resizing them), with the state each one had when the group was first
/// read: enabled, trigger, offset, and the box or capsule size or circle radius.
/// ResetColliders puts every collider back in that state. The colliders are _colliders, or every
/// Collider2D under this object (inactive ones too) when the list is left empty.
/// </summary>
public class AdvancedCollider : MonoBehaviour
{
    public List<Collider2D> _colliders = new List<Collider2D>();

    private List<ColliderState> _initialStates;

    void Awake()
    {
        RecordColliders();
    }

    public void ResetColliders()
    {
        // A reset that comes before Awake (this object still inactive) only records the state.
        if (_initialStates == null)
        {
            RecordColliders();
            return;
        }

        for (int i = 0; i < _initialStates.Count; i++)
        {
            _initialStates[i].Restore();
        }
    }

    void RecordColliders()
    {
        if (_initialStates != null)
        {
            return;
        }

        if (_colliders == null || _colliders.Count == 0)
        {
            _colliders = new List<Collider2D>(GetComponentsInChildren<Collider2D>(true));
        }

        _initialStates = new List<ColliderState>();
        foreach (Collider2D collider in _colliders)
        {
            if (collider != null)
            {
                _initialStates.Add(new ColliderState(collider));
            }
        }
    }

    class ColliderState
    {
        Collider2D _collider;
        bool _enabled;
        bool _isTrigger;
        Vector2 _offset;
        Vector2 _size;
        float _radius;

        public ColliderState(Collider2D collider)
        {
            _collider = collider;
            _enabled = collider.enabled;
            _isTrigger = collider.isTrigger;
            _offset = collider.offset;

            BoxCollider2D box = collider as BoxCollider2D;
            CapsuleCollider2D capsule = collider as CapsuleCollider2D;
            CircleCollider2D circle = collider as CircleCollider2D;
            if (box != null)
            {
                _size = box.size;
            }
            else if (capsule != null)
            {
                _size = capsule.size;
            }
            else if (circle != null)
            {
                _radius = circle.radius;
            }
        }

        public void Restore()
        {
            // A collider destroyed since it was read is skipped.
            if (_collider == null)
            {
                return;
            }

            _collider.offset = _offset;
            _collider.isTrigger = _isTrigger;

            BoxCollider2D box = _collider as BoxCollider2D;
            CapsuleCollider2D capsule = _collider as CapsuleCollider2D;
            CircleCollider2D circle = _collider as CircleCollider2D;
            if (box != null)
            {
                box.size = _size;
            }
            else if (capsule != null)
            {
                capsule.size = _size;
            }
            else if (circle != null)
            {
                circle.radius = _radius;
            }

            _collider.enabled = _enabled;
        }
    }
}
