/*
 * Damages each pawn at most once when the bullet's trigger touches it, building a DamageDefine
 * from balance data, knockback settings and the bullet's velocity. Player bullets turn an unset
 * damage type into a red range attack and pass damage through the player pawn's outgoing modifier.
 * The hit list and damage flag reset in OnDisable, so the bullet can hit again after being
 * disabled and re-enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletDamage : MonoBehaviour
{
	/// <summary>
	/// Hidden serialized value that OnValidate copies into the balance bundle's default while the
	/// bundle has no default set.
	/// </summary>
	[UnityEngine.HideInInspector]
	[SerializeField]
    private float _damage;
    public BalanceDataBundle _damageData;
    public float _knockbackSpeed;
    public float _knockbackTime;
    public Vector2 _fixedKnockbackDirection;
    public Rigidbody2D _rigidbody;
    public GameObject _explosionFX;
    public DamageType _damageType;
    public PawnType _pawnType;

    public bool _guaranteedCrit;
    public bool _isPlayerBullet = true;

    /// <summary>
    /// Holds knockback speed, knockback time, and fixed direction x and y, filled in that order in
    /// Start.
    /// </summary>
    protected float[] _knockbackInfo = new float[4];

    private bool _canDamage = true;
    private List<Pawn> _damagedPawn = new List<Pawn>();

    void OnValidate()
    {
        if (!_damageData.defaultValueSet)
        {
            _damageData.defaultValue = _damage;
        }
    }

    virtual protected void Start()
    {
        _knockbackInfo[0] = _knockbackSpeed;
        _knockbackInfo[1] = _knockbackTime;
        _knockbackInfo[2] = _fixedKnockbackDirection.x;
        _knockbackInfo[3] = _fixedKnockbackDirection.y;
    }

    void OnDisable()
    {
        _damagedPawn.Clear();
        _canDamage = true;
    }

    public DamageType GetDamageType()
    {
        // A player bullet with type 0 becomes RED_RANGE_ATTACK; any other type, or any non-player
        // bullet, keeps the configured type. Knockback and critical flags are OR'd on afterwards.
        DamageType type = _isPlayerBullet ?
			(DamageType)_damageType == 0 ?
				DamageType.RED_RANGE_ATTACK : _damageType : _damageType ;
        

        if (_knockbackTime > 0f)
        {
            type |= DamageType.KNOCKBACK;
        }

        if (_guaranteedCrit)
        {
            type |= DamageType.CRITICAL;
        }

        return type;
    }

    void OnTriggerEnter2D (Collider2D other)
    {
        if (!_canDamage)
        {
            return;
        }

        Pawn pawn = GameUtil.GetColliderBestPawn(other);
        if (pawn != null && !_damagedPawn.Contains(pawn))
        {
            DamageType damageType = GetDamageType();
            float damamnge = _damageData.GetValue();

            if (_isPlayerBullet)
            {
                damamnge = GameUtil.PlayerPawn.ModifyOutgoingDamage(ref damageType, damamnge);
            }

            Vector2 velocity = _rigidbody != null ? _rigidbody.velocity : Vector2.zero;

            // The origin is placed one second of velocity behind the bullet: a bullet at (10,0)
            // with velocity (5,0) reports its origin as (5,0).
            pawn.ApplyDamage(new DamageDefine(damageType,
                                              damamnge,
                                              transform.position - (Vector3)velocity,
                                              _knockbackInfo,
                                              _isPlayerBullet ? GameUtil.PlayerPawn : null,
                                              _pawnType));
            _damagedPawn.Add(pawn);

            if (_explosionFX != null)
            {
                _explosionFX.SetActive(true);
                // Once the explosion effect is shown the bullet deals no more damage; without an
                // effect it keeps hitting new pawns.
                _canDamage = false;
            }
        }
    }
}
