/*
 * Extends periodic collision damage so that each hit adds knockback, applies the attacker's
 * outgoing-damage modifiers and can show a pooled hit effect. Start packs the knockback settings
 * into the inherited _knockbackInfo. DamagePawn records whether the hit is a visible crit, and
 * AdditionalPeriodicDamageFX reads that flag when it places the effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerPeriodicDamageOnCollision : PeriodicDamageOnCollision
{
	public float _knockbackSpeed;

	public float _knockbackTime;

	public Vector2 _fixedKnockbackDirection;

	public DamageCollisionFX _objectPrefab;

	private List<DamageCollisionFX> _gameObjectPool = new List<DamageCollisionFX>();
	private float _lastTimeFX;
	private RaycastHit2D[] _results = new RaycastHit2D[10];
	private bool _isCrit;

	protected override void Start()
	{
		base.Start();
		// Slots are speed, time, direction x and direction y, and this same array goes out with
		// every hit.
		_knockbackInfo[0] = _knockbackSpeed;
		_knockbackInfo[1] = _knockbackTime;
		_knockbackInfo[2] = _fixedKnockbackDirection.x;
		_knockbackInfo[3] = _fixedKnockbackDirection.y;
	}

	protected override void DamagePawn(Pawn pawn, float damage)
	{
		DamageType damageType = _type | DamageType.KNOCKBACK;
		// With no cached attacker, GetAttackingPawn is tried; if _pawn is still null, the raw
		// damage goes out and _isCrit keeps its previous value.
		if (_pawn == null)
		{
			GetAttackingPawn();
		}
		if (_pawn != null)
		{
			damage = _pawn.ModifyOutgoingDamage(ref damageType, damage);
			// Crit visuals need CRITICAL in the modified type and a vulnerable, living target that
			// is neither the player nor a monster wall.
			_isCrit = !pawn.isInvulnerable && (damageType & DamageType.CRITICAL) != DamageType.STANDARD && pawn._pawnType != PawnType.PAWN_PLAYER && pawn._pawnType != PawnType.PAWN_MONSTER_WALL && !pawn._hasNoLife;
		}
		pawn.ApplyDamage(new DamageDefine(damageType, damage, transform.position, _knockbackInfo, _pawn, PawnType.PAWN_MISC));
	}

	protected override void AdditionalPeriodicDamageFX(Collider2D other, Collider2D self)
	{
		if (_objectPrefab == null)
		{
			return;
		}
		// Allows at most one effect per 0.1 s of level time. A stored time ahead of the clock, as
		// after timeSinceLevelLoad restarts on a new level, lets the effect through.
		if (Time.timeSinceLevelLoad - _lastTimeFX < 0.1f && _lastTimeFX <= Time.timeSinceLevelLoad)
		{
			return;
		}
		// Reuses an inactive pooled effect. If there is none, prunes destroyed entries,
		// instantiates a new one under the current level and pools it.
		DamageCollisionFX damageCollisionFX = _gameObjectPool.Find((DamageCollisionFX p) => p != null && !p.gameObject.activeSelf);
		if (damageCollisionFX == null)
		{
			_gameObjectPool.RemoveAll((DamageCollisionFX p) => p == null);
			damageCollisionFX = UnityEngine.Object.Instantiate(_objectPrefab);
			if (LevelLoader.GetInstance().CurrentLevel != null)
			{
				LevelLoader.GetInstance().CurrentLevel.AssignToCurrentLevel(damageCollisionFX.transform);
			}
			_gameObjectPool.Add(damageCollisionFX);
		}
		int num = self.Cast(Vector2.zero, _results);
		while (num > _results.Length)
		{
			_results = new RaycastHit2D[_results.Length * 2];
			num = self.Cast(Vector2.right, _results, 0f);
		}
		RaycastHit2D raycastHit2D = default(RaycastHit2D);
		// Keeps the last cast hit on the other collider. With no such hit, the effect sits at this
		// collider's center instead.
		for (int i = 0; i < num; i++)
		{
			if (_results[i].collider == other)
			{
				raycastHit2D = _results[i];
			}
		}
		if (raycastHit2D.collider == null)
		{
			damageCollisionFX.transform.position = self.bounds.center;
		}
		else
		{
			damageCollisionFX.transform.position = new Vector3(raycastHit2D.point.x, raycastHit2D.point.y, self.bounds.center.z);
		}
		damageCollisionFX.ModifyPart(Quaternion.identity, _isCrit, false);
		damageCollisionFX.gameObject.SetActive(value: true);
		_lastTimeFX = Time.timeSinceLevelLoad;
	}
}
