/*
 * While grounded, a hit on a solid collider whose first contact normal has x beyond 0.9 stops the
 * player completely.
 */
using UnityEngine;

public class PlayerPhysicsManager : PhysicsManager
{
    ContactPoint2D[] _contactPoints = new ContactPoint2D[1];

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.isTrigger == false)
        {
            if (isGrounded)
            {
                if (Mathf.Abs(coll.contacts[0].normal.x) > 0.9)
                {
                    _rigidBody.velocity = Vector2.zero;
                }
            }
        }
    }
}
