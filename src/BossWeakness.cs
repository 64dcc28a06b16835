/*
 * Turns a boss weak point into a hookshot target that follows the average centre of its child
 * colliders, and keeps a count of live weak points shared by all instances. When a weak point is
 * disabled with no health left and the count drops to zero, the health of the pawn referenced by a
 * RelayDamageToOtherPawn on the same object is set to zero. Each hit plays a sound, and the first
 * hit that leaves health at or below zero shows the death effect at the hookshot point.
 */
using UnityEngine;

public class BossWeakness : MonoBehaviour
{
    public Pawn _pawn;
    public AudioManager _audioManagerToMove;
    public GameObject[] _objectsToMove;
    public GameObject _deathFX;
    public string _soundToPlay;


    private bool _hasSpawnedReward;
    private HookShotPoint _hookShotPoint;
    /// <summary>
    /// Static, so shared by every instance; raised in Start and lowered at most once per instance
    /// through the _addedToBossWeaknessCount guard in OnDisable or OnDestroy.
    /// </summary>
    private static int _staticBossWeaknessCount;
    private bool _addedToBossWeaknessCount;

    void Start()
    {
        // The hookshot point lives on a new child object so it can be moved and toggled separately
        // from this object.
        GameObject holder = new GameObject();
        holder.transform.parent = transform;
        holder.name = "HookShotHolder";
        _hookShotPoint = holder.AddComponent<HookShotPoint>();
        _hookShotPoint.canCatapultFrom = false;
        _pawn.damageNumberPositionOverride = _hookShotPoint.transform;
		_pawn._pawnType = PawnType.PAWN_BOSS;
		_pawn._uiName = "Global.CorruptedShardPiece.Acquired";
        _staticBossWeaknessCount++;
        _addedToBossWeaknessCount = true;
    }
    void OnEnable ()
    {
        _pawn.Damaged += ReactToDamage;
    }

    void OnDisable()
    {
        _pawn.Damaged -= ReactToDamage;
        if ((_pawn.health <= 0f) && _addedToBossWeaknessCount)
        {
            _addedToBossWeaknessCount = false;
            _staticBossWeaknessCount--;
            if (_staticBossWeaknessCount <= 0)
            {
                RelayDamageToOtherPawn relayDamage = GetComponent<RelayDamageToOtherPawn>();
                if( relayDamage != null ) {
                    relayDamage._otherPawn.health = 0f;
                }
            }
        }
    }
    void OnDestroy()
    {
        if (_addedToBossWeaknessCount)
        {
            _addedToBossWeaknessCount = false;
            _staticBossWeaknessCount--;
        }
    }

    void FixedUpdate()
    {
        Collider2D[] colliders = GetComponentsInChildren<Collider2D>();

        // With no colliders the sum falls back to the hookshot point's current position, so the
        // moved objects stay where it was; colliders centred at (0,0) and (4,2) give (2,1).
        Vector3 positionSum = colliders.Length > 0 ? Vector3.zero : _hookShotPoint.transform.position;
        if (colliders.Length > 0)
        {
            foreach (Collider2D collider in colliders)
            {
                positionSum += collider.bounds.center;
            }
            positionSum /= colliders.Length;
            _hookShotPoint.transform.position = positionSum;
        }

        if (colliders.Length > 0)
        {
            // The hookshot point is only usable while at least one child collider exists.
            _hookShotPoint.gameObject.SetActive(true);
        }
        else
        {
            _hookShotPoint.gameObject.SetActive(false);
        }

        if (_audioManagerToMove != null)
        {
            _audioManagerToMove.transform.position = positionSum;
        }
        for (int i = 0; i < _objectsToMove.Length; i++)
        {
            _objectsToMove[i].transform.position = positionSum;
        }
    }

    void ReactToDamage (DamageDefine define)
    {
        if (_audioManagerToMove != null)
        {
            _audioManagerToMove.PlaySound(_soundToPlay);
        }

        // _hasSpawnedReward makes the death effect show only once, even if more damage arrives
        // after health reaches zero.
        if (!_hasSpawnedReward && _pawn.health <= 0f && _deathFX != null)
        {
            _hasSpawnedReward = true;
            _deathFX.transform.position = _hookShotPoint.transform.position;
            _deathFX.SetActive(true);
        }
    }
}
