/*
 * Damages each pawn at most once per enable, whether it is touched by solid collision or by
 * trigger, adding the knockback flag when a knockback time is set. Collisions find the pawn under
 * the other body's Rigidbody2D, while triggers use GameUtil's best pawn lookup. The damage origin
 * is the configured transform if given, else the first contact point or this object's position.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageAndKnockbackOnCollision : MonoBehaviour
{
    public DamageType _damageType;
	[UnityEngine.HideInInspector]
	[SerializeField]
    private float _damage;
    public BalanceDataBundle _damageData;
    public float _knockbackSpeed;
    public float _knockbackTime;
    public Vector2 _fixedKnockbackDirection;
    public Transform _damageOrigin;
    [Header("Can be empty if the damage source has no pawn")]
    public Pawn _pawnDamageSource;
    public PawnType _optionalPawnType;

    /// <summary>
    /// Holds knockback speed, knockback time, and fixed direction x and y, filled in that order in
    /// Start.
    /// </summary>
    protected float[] _knockbackInfo = new float[4];

    private List<Pawn> _damagedPawns = new List<Pawn>();

    void OnValidate()
    {
        if (!_damageData.defaultValueSet)
        {
            _damageData.defaultValue = _damage;
        }
    }

    void OnEnable()
    {
        // Clearing on enable lets pawns hit during an earlier activation be hit again.
        _damagedPawns.Clear();
    }
    virtual protected void Start()
    {
        _knockbackInfo[0] = _knockbackSpeed;
        _knockbackInfo[1] = _knockbackTime;
        _knockbackInfo[2] = _fixedKnockbackDirection.x;
        _knockbackInfo[3] = _fixedKnockbackDirection.y;
    }

    void OnCollisionEnter2D (Collision2D coll)
    {
        Pawn pawn = null;
        // A collision without a Rigidbody2D yields no pawn and is ignored.
        if (coll.rigidbody != null)
        {
            pawn = coll.rigidbody.GetComponentInChildren<Pawn>();
        }

        if (pawn != null && !_damagedPawns.Contains(pawn))
        {
            // With _knockbackTime 0.2 and type X the define carries X | KNOCKBACK; with 0 it
            // carries X alone.
            pawn.ApplyDamage(new DamageDefine(_knockbackTime > 0f ?
                                                  _damageType | DamageType.KNOCKBACK : _damageType,
                                              _damageData.GetValue(),
                                              _damageOrigin != null ? (Vector2)_damageOrigin.position : coll.contacts[0].point,
                                              _knockbackInfo,
                                              _pawnDamageSource,
                                              _optionalPawnType));

            _damagedPawns.Add(pawn);
        }
    }
    void OnTriggerEnter2D(Collider2D collider)
    {
        // Unlike the collision path, the pawn comes from the collider lookup and the fallback
        // origin is this object's position.
        Pawn pawn = GameUtil.GetColliderBestPawn(collider);
        if (pawn != null && !_damagedPawns.Contains(pawn))
        {
            pawn.ApplyDamage(new DamageDefine(_knockbackTime > 0f ?
                                                  _damageType | DamageType.KNOCKBACK : _damageType,
                                              _damageData.GetValue(),
                                              _damageOrigin != null ? (Vector2)_damageOrigin.position : (Vector2)transform.position,
                                              _knockbackInfo,
                                              _pawnDamageSource,
                                              _optionalPawnType));
            _damagedPawns.Add(pawn);
        }
    }
}
