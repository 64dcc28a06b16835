/*
 * Lets the owning pawn poison what it hits while `poisonEnabled` is true. Each red-type hit on a
 * vulnerable target that is not already poisoned adds a `PoisonEffect`. `Update` applies base
 * damage, scaled by the owner's modifiers, every `_damageInterval` seconds and attaches a pooled
 * effect object. Entries are dropped after `_duration`, or once the target is gone or dead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoisonBuff : MonoBehaviour
{
    public Pawn _pawn;

    public NotifyOnDone _damageFX;

    Queue<GameObject> _explosionPool = new Queue<GameObject>();

    bool _enabled;

    public float _baseDamage = 10;
    public float _duration = 10;
    public float _damageInterval = 0.5f;

    List<PoisonEffect> _activePoison = new List<PoisonEffect>();

    public bool poisonEnabled
    {
        get
        {
            return _enabled;
        }
        set
        {
            // Subscribes or unsubscribes only on an actual change, so the handler is never added
            // twice.
            if (value != _enabled)
            {
                _enabled = value;
                
                if (_enabled)
                {
                    _pawn.DealtDamage += DealtDamage;
                }
                else{
                    _pawn.DealtDamage -= DealtDamage;
                }
            }
        }
    }

    void Update()
    {
        for (int i = 0; i < _activePoison.Count; ++i)
        {
            // Ticks only when more than an interval has passed. An inactive target is skipped, but
            // its clock keeps running. With interval 0.5 and duration 10 a target takes about 20
            // ticks.
            if (Time.time - _activePoison[i].lastDamageTime > _damageInterval && _activePoison[i].pawn != null && _activePoison[i].pawn.gameObject.activeInHierarchy)
            {
                ApplyDamage(_activePoison[i].pawn);
                _activePoison[i].lastDamageTime = Time.time;
            }
        }

        if (_activePoison.Count > 0)
        {
            // Expiry and death are checked after the ticks, so a target can still take a tick on
            // the frame its effect ends.
            _activePoison.RemoveAll(delegate (PoisonEffect p) {
                return Time.time - p.startTime > _duration || p.pawn == null || p.pawn.health <= 0;
            });
        }
    }

    void DealtDamage(DamageDefine damageDefine, Pawn target)
    {
        if ((damageDefine.type & DamageType.RED_ALL_DAMAGE_TYPES) == 0 || target.isInvulnerable)
        {
            return;
        }

        // Only one effect exists per target; hitting an already poisoned target does not refresh
        // its duration.
        if (_activePoison.Find(delegate (PoisonEffect p) { return p.pawn == target; }) != null)
        {
            return;
        }

        PoisonEffect effect = new PoisonEffect();
        effect.startTime = Time.time;
        // Setting the last damage time to now delays the first tick by one interval.
        effect.lastDamageTime = Time.time;
        effect.pawn = target;
        _activePoison.Add(effect);
    }

    void ApplyDamage(Pawn pawn)
    {
        if (!pawn.isInvulnerable && pawn.health > 0)
        {
            DamageType type = DamageType.RED_MELEE_ATTACK;
            float damage = _pawn.ModifyOutgoingDamage(ref type, _baseDamage);

            pawn.ApplyDamage(new DamageDefine(DamageType.RED_RANGE_ATTACK, damage, pawn.transform.position, null, PawnType.PAWN_PLAYER));
            GameObject target = null;

            if (_explosionPool.Count != 0)
            {
                target = _explosionPool.Dequeue();
            }

            if (target == null)
            {
                NotifyOnDone newTarget = GameObject.Instantiate(_damageFX);
                newTarget.OnDoneNotify += ObjectDone;
                target = newTarget.gameObject;
            }

            BossWeakness weakness = pawn.GetComponent<BossWeakness>();
            // The effect is attached to the pawn, or to the `BossWeakness`'s `_audioManagerToMove`
            // object when the pawn has one, and is centered with zero local offset and rotation.
            target.transform.parent = weakness == null ? pawn.transform : weakness._audioManagerToMove.transform;
            target.transform.localPosition = Vector3.zero;
            target.transform.localRotation = Quaternion.identity;
            target.gameObject.SetActive(true);
        }
    }

    void ObjectDone(GameObject doneObject, bool isReusable, bool wasDestroyed)
    {
        if (isReusable && doneObject != null)
        {
            _explosionPool.Enqueue(doneObject);
        }
    }

    /// <summary>
    /// Tracks, for one poisoned target, when the poison began and when it last dealt damage.
    /// </summary>
    class PoisonEffect
    {
        public Pawn pawn;
        public float startTime;
        public float lastDamageTime;
    }
}
