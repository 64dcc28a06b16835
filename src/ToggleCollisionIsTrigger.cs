/*
 * Turns every collider under this object into a trigger while the parent rigidbody moves faster
 * than _toggleSpeed, and back into a solid collider once it slows below that speed. Start makes
 * them solid and caches the rigidbody. _isToggled makes sure colliders are rewritten only when the
 * state changes, not on every step.
 */
using UnityEngine;

public class ToggleCollisionIsTrigger : MonoBehaviour
{

    public float _toggleSpeed;

    // fixed update variables
    private bool _isToggled = false;
    private Rigidbody2D _rigidBody;

    void Start()
    {
        Transform parent = GetComponentInParent<Rigidbody2D>().transform;

        _rigidBody = parent.GetComponent<Rigidbody2D>();

        Collider2D[] cols = GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in cols)
        {
            col.isTrigger = false;
        }
    }

    void FixedUpdate()
    {
        // Squared speeds avoid a square root, and a speed exactly equal to _toggleSpeed changes
        // nothing.
        if (!_isToggled && _rigidBody.velocity.sqrMagnitude > _toggleSpeed * _toggleSpeed)
        {
            _isToggled = true;

            Collider2D[] cols = GetComponentsInChildren<Collider2D>();
            foreach (Collider2D col in cols)
            {
                col.isTrigger = true;
            }

        }
        else if (_isToggled && _rigidBody.velocity.sqrMagnitude < _toggleSpeed * _toggleSpeed)
        {
            _isToggled = false;

            Collider2D[] cols = GetComponentsInChildren<Collider2D>();
            foreach (Collider2D col in cols)
            {
                col.isTrigger = false;
            }
        }
    }
}
