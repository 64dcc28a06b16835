/*
 * While enabled, listens for damage dealt by `_pawn`. On a red-type hit, at most once per
 * `_cooldown`, it chains lightning from the struck target through up to `_maxNumberTarget` nearby
 * pawns. Each hop goes to the nearest remaining candidate that is at least `_miniumRange` away and
 * does not turn too sharply from the previous hop. Each hop deals base damage scaled by the
 * owner's outgoing modifiers and shows a lightning sprite stretched between the two points.
 * Lightning objects come back into a pool through their `NotifyOnDone` callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChainLightningBuff : MonoBehaviour
{
    public Pawn _pawn;

    public NotifyOnDone _lightningTemplate;

    Queue<GameObject> _explosionPool = new Queue<GameObject>();

    public float _radius = 20;
    public int _maxNumberTarget = 5;
    public float _baseDamage = 10;
    public float _miniumRange = 3.5f;
    public float _cooldown = 0.1f;
    public float _maxDotDirectionChange = 0.25f;

    int _layerMask;
    float _lastOccuredTime;

    List<Pawn> _potentialTargets = new List<Pawn>();
    Collider2D[] _hitResults = new Collider2D[50];

    public void Awake()
    {
        // The cooldown is measured from `Awake`, so no chain can fire during the first `_cooldown`
        // seconds.
        _lastOccuredTime = Time.time;
        _layerMask = GameUtil.GetLayerMaskFromLayer(17);
    }

    public void OnEnable()
    {
        _pawn.DealtDamage += DealtDamage;
    }

    public void OnDisable()
    {
        _pawn.DealtDamage -= DealtDamage;
    }

    void DealtDamage(DamageDefine damageDefine, Pawn target)
    {
        // Ignores damage with none of the red damage bits set, and any hit that comes within the
        // cooldown of the last chain.
        if ((damageDefine.type & DamageType.RED_ALL_DAMAGE_TYPES) == 0 || Time.time - _lastOccuredTime < _cooldown)
        {
            return;
        }

        _lastOccuredTime = Time.time;

        // The buffer starts at 50 slots and is replaced only when `_maxNumberTarget` is at least
        // that size; its length caps how many colliders the overlap can report.
        if (_hitResults.Length <= _maxNumberTarget)
        {
            _hitResults = new Collider2D[_maxNumberTarget];
        }

        Vector2 position = target.transform.position;

        int foundPawn = Physics2D.OverlapCircleNonAlloc(position, _radius, _hitResults, _layerMask);
        _potentialTargets.Clear();

        for (int i = 0; i < foundPawn; ++i)
        {
            // Keeps one entry per pawn and leaves out the original target, invulnerable pawns and
            // dead pawns.
            Pawn pawn = GameUtil.GetColliderBestPawn(_hitResults[i]);

            if (pawn != null && pawn != target && !_potentialTargets.Contains(pawn) && !pawn.isInvulnerable && pawn.health > 0)
            {
                _potentialTargets.Add(pawn);
            }
        }

        Vector2 lastHitPosition = position;
        Vector2 lastDirection = Vector2.zero;

        for (int i = 0; i < _maxNumberTarget && _potentialTargets.Count > 0; ++i)
        {
            // Candidates are sorted again before every hop, by squared distance to the latest hit
            // point, so each hop takes the closest valid pawn.
            _potentialTargets.Sort(delegate (Pawn a, Pawn b) {
                float aDistance = ((Vector2)a.transform.position - lastHitPosition).sqrMagnitude;
                return aDistance.CompareTo(((Vector2)b.transform.position - lastHitPosition).sqrMagnitude);
            });

            bool hitOneTarget = false;
            
            for (int potentialIndex = 0; potentialIndex < _potentialTargets.Count && !hitOneTarget; ++potentialIndex)
            {
                Vector2 potentialDifference = ((Vector2)_potentialTargets[potentialIndex].transform.position) - lastHitPosition;

                // Candidates nearer than the minimum range are skipped, not removed, so they can
                // still be chosen from a later hop's position.
                if (potentialDifference.sqrMagnitude < _miniumRange * _miniumRange)
                {
                    continue;
                }
                Vector2 currentDirection = potentialDifference.normalized;

                // The first hop may go in any direction. Later hops need a dot product of at least
                // `_maxDotDirectionChange`: with 0.25, that is a turn of up to about 75.5 degrees.
                if (i == 0 || Vector2.Dot(lastDirection, currentDirection) >= _maxDotDirectionChange)
                {
                    Pawn hitPawn = _potentialTargets[potentialIndex];
                    ApplyDamage(hitPawn, lastHitPosition);
                    _potentialTargets.RemoveAt(potentialIndex);

                    lastHitPosition = hitPawn.transform.position;
                    lastDirection = currentDirection;

                    hitOneTarget = true;
                }
            }

            // The chain stops early when no candidate passes both the range and direction checks.
            if (!hitOneTarget)
            {
                break;
            }
        }
    }

    void ApplyDamage(Pawn pawn, Vector2 origin)
    {
        DamageType type = DamageType.RED_MELEE_ATTACK;
        // The amount comes from the owner's outgoing-damage modifiers with a melee type passed in.
        // It is then applied as a range attack whose origin is the previous hop position.
        float damage = _pawn.ModifyOutgoingDamage(ref type, _baseDamage);

        pawn.ApplyDamage(new DamageDefine(DamageType.RED_RANGE_ATTACK, damage, origin, null, PawnType.PAWN_PLAYER));

        GameObject target = null;

        // Reuses a pooled lightning if one exists. If the dequeued object was destroyed, Unity's
        // null check makes it fall through to a new instance.
        if (_explosionPool.Count != 0)
        {
            target = _explosionPool.Dequeue();
        }

        if (target == null)
        {
            NotifyOnDone newLightning = GameObject.Instantiate(_lightningTemplate);
            newLightning.OnDoneNotify+= ObjectDone;
            target = newLightning.gameObject;
            // New lightning objects are parented under the buff manager's transform.
            target.transform.parent = GameUtil.BuffManager.transform;
        }

        MultipartHorizontalSprite horizontal = target.GetComponent<MultipartHorizontalSprite>();
        horizontal.transform.position = origin;

        Vector2 difference = ((Vector2)pawn.transform.position) - origin;
        // The sprite starts at the origin, is stretched to the hop length, and is rotated so its
        // right axis points at the hit pawn.
        horizontal._targetLength = difference.magnitude;
        horizontal.transform.rotation = Quaternion.FromToRotation(Vector2.right, difference);

        target.SetActive(true);
    }

    void ObjectDone(GameObject doneObject, bool isReusable, bool wasDestroyed)
    {
        // Only objects that report themselves reusable and still exist go back into the pool.
        if (isReusable && doneObject != null)
        {
            _explosionPool.Enqueue(doneObject);
        }
    }
}
