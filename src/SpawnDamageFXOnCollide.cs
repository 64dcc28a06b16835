/*
 * Adds a pooled hit effect to special collide damage. The effect is placed where this collider
 * touches the other and can be rotated to face out of the surface. CreateDamageDefine records
 * whether the hit is critical, DamagePawn may clear that flag, and ApplyAdditionalDamageFX passes
 * it on to the effect. A static toggle alternates the random tilt up and down across all
 * instances.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpawnDamageFXOnCollide : SpecialDamageOnCollide
{
	public DamageCollisionFX _objectPrefab;

	private List<DamageCollisionFX> _gameObjectPool = new List<DamageCollisionFX>();

	private float _lastTimeFX;

	public float _maxAngle = 0.7f;

	public float _angleRandomness = 0.2f;

	private static bool _randomAngleUp;

	private RaycastHit2D[] _results = new RaycastHit2D[10];

	private bool _isCrit;

	public bool _useRotationPart;

	protected override DamageDefine CreateDamageDefine(DamageType damageType, float damage)
	{
		DamageDefine result = base.CreateDamageDefine(damageType, damage);
		// Read from the returned define, so flags the base class set while building it count too.
		_isCrit = result.IsDamageType(DamageType.CRITICAL);
		return result;
	}

	protected override void DamagePawn(Pawn pawn, DamageType damageType, float damage, ColliderDamageReaction modifier)
	{
		base.DamagePawn(pawn, damageType, damage, modifier);
		// The crit effect only shows on vulnerable, living pawns that are neither the player nor a
		// monster wall; _isCrit already holds the hit's final type.
		if (_isCrit && (pawn.isInvulnerable || pawn._pawnType == PawnType.PAWN_PLAYER || pawn._pawnType == PawnType.PAWN_MONSTER_WALL || pawn._hasNoLife))
		{
			_isCrit = false;
		}
	}

	protected override void ApplyAdditionalDamageFX(Collider2D other, Collider2D self)
	{
		// Allows at most one effect per 0.1 s of level time. A stored time ahead of the clock, as
		// after timeSinceLevelLoad restarts, lets the effect through.
		if (Time.timeSinceLevelLoad - _lastTimeFX < 0.1f && _lastTimeFX <= Time.timeSinceLevelLoad)
		{
			return;
		}
		// The tilt range is one-sided: [0, r] on up turns and [-r, 0] otherwise. With r of 0.2, y
		// offsets fall in 0..0.2 on one effect and -0.2..0 on the next.
		float minTilt = ((!_randomAngleUp) ? (0f - _angleRandomness) : 0f);
		float maxTilt = (_randomAngleUp ? _angleRandomness : 0f);
		// Reuses an inactive pooled effect; otherwise prunes destroyed entries, then creates and
		// pools a new one under the current level.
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
		int hitCount = self.Cast(Vector2.zero, _results);
		while (hitCount > _results.Length)
		{
			_results = new RaycastHit2D[_results.Length * 2];
			hitCount = self.Cast(Vector2.right, _results, 0f);
		}
		RaycastHit2D otherHit = default(RaycastHit2D);
		for (int i = 0; i < hitCount; i++)
		{
			if (_results[i].collider == other)
			{
				otherHit = _results[i];
			}
		}
		// With no cast hit on the other collider, centers the effect on this collider and, if
		// rotating, points it right with a random tilt.
		if (otherHit.collider == null)
		{
			damageCollisionFX.transform.position = self.bounds.center;
			if (_useRotationPart)
			{
				Vector2 direction = Vector2.right;
				direction.y += Mathf.Lerp(minTilt, maxTilt, UnityEngine.Random.value);
				direction.Normalize();
				damageCollisionFX.ModifyPart(Quaternion.FromToRotation(Vector3.right, direction), _isCrit, displayRotation: true);
			}
		}
		else
		{
			damageCollisionFX.transform.position = new Vector3(otherHit.point.x, otherHit.point.y, self.bounds.center.z);
			if (_useRotationPart)
			{
				Vector2 inwardDirection = -otherHit.normal;
				// Caps the vertical part at _maxAngle and shifts the excess to x. With cap 0.7,
				// (0.2, -0.98) has excess 0.28 and becomes (0.48, -0.7). Mathf.Sign(0) is 1, so a
				// zero x bends toward +x.
				float excessY = Mathf.Abs(inwardDirection.y) - _maxAngle;
				if (excessY > 0f)
				{
					inwardDirection.y = Mathf.Sign(inwardDirection.y) * (Mathf.Abs(inwardDirection.y) - excessY);
					inwardDirection.x = Mathf.Sign(inwardDirection.x) * (Mathf.Abs(inwardDirection.x) + excessY);
				}
				inwardDirection.y += Mathf.Lerp(minTilt, maxTilt, UnityEngine.Random.value);
				inwardDirection.Normalize();
				// Rotating right onto -inwardDirection makes the effect face back out of the
				// surface.
				damageCollisionFX.ModifyPart(Quaternion.FromToRotation(Vector3.right, -inwardDirection), _isCrit, displayRotation: true);
			}
		}
		if (!_useRotationPart)
		{
			damageCollisionFX.ModifyPart(Quaternion.identity, _isCrit, false);
		}
		damageCollisionFX.gameObject.SetActive(value: true);
		_lastTimeFX = Time.timeSinceLevelLoad;
		// The toggle is static, so consecutive effects from any instance alternate tilt sides.
		_randomAngleUp = !_randomAngleUp;
	}
}
