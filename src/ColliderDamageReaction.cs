/*
 * Base type holding a damage modifier and type per collider, with an empty damage reaction hook
 * for subclasses.
 */
using UnityEngine;

public class ColliderDamageReaction : MonoBehaviour
{
    public float _damageModifier = 5f;
    public DamageType _damageType = DamageType.CRITICAL; 

    public virtual void ReactToDamage(DamageDefine define)
    {

    }
}
