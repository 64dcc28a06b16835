/*
 * While enabled, spawns an explosion effect where each killed non-player pawn stood, taking
 * instances from a pool that refills when effects report they are done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CorpseExplosionBuff : MonoBehaviour
{
    public NotifyOnDone _explosionEffect;

    Queue<GameObject> _explosionPool = new Queue<GameObject>();

    public void OnEnable()
    {
        GameUtil.PawnKilled += OnPawnKilled;
    }

    public void OnDisable()
    {
        GameUtil.PawnKilled -= OnPawnKilled;
    }

    public void OnPawnKilled(Pawn pawn)
    {
        if (pawn != null && pawn._pawnType != PawnType.PAWN_PLAYER)
        {
            GameObject target = null;

            if (_explosionPool.Count != 0)
            {
                target = _explosionPool.Dequeue();

                // A pooled entry that was destroyed is dropped, and a new instance is made in its
                // place.
                if (target != null)
                {
                    target.transform.position = pawn.transform.position;
                }
            }

            if (target == null)
            {
                NotifyOnDone newTarget = GameObject.Instantiate(_explosionEffect, pawn.transform.position, Quaternion.identity);
                newTarget.OnDoneNotify += ObjectDone;
                target = newTarget.gameObject;
                // New explosions are parented under this object and get the `ObjectDone` callback
                // that refills the pool.
                target.transform.parent = transform;
            }

            target.SetActive(true);
        }
    }

    void ObjectDone(GameObject doneObject, bool isReusable, bool wasDestroyed)
    {
        if (isReusable && doneObject != null)
        {
            _explosionPool.Enqueue(doneObject);
        }
    }
}
