/*
 * While a body touches this collider and its colliding collider's transform origin lies inside
 * this collider, that body's pawn is set to zero health, after a damage hit when flagged stuck.
 */
using UnityEngine;

public class KillPawnWhenStuck : MonoBehaviour
{
    public bool _isStuck = false;

	void OnCollisionStay2D(Collision2D coll)
	{
        Pawn pawn = coll.rigidbody.GetComponentInChildren<Pawn>();
        if (pawn != null)
        {
            if (GetComponent<Collider2D>().OverlapPoint(coll.collider.transform.position))
            {
                if (_isStuck)
                {
                    pawn.ApplyDamage(new DamageDefine(DamageType.STANDARD, 0, coll.contacts[0].point, 5, null, PawnType.PAWN_MISC));
                }
                pawn.health = 0;
            }
        }
    }
}
