/*
 * Deals knockback damage to the pawn under any rigidbody that hits this object, scaled by that
 * body's speed. Speed maps linearly from [_minVelocity, _maxVelocity] to 0..1 and is clamped, then
 * maps to [_minDamage, _maxDamage].
 */
using UnityEngine;

public class SpeedBasedDamageAndKnockbackOnCollision : MonoBehaviour
{
	public float _minDamage;

	public float _maxDamage;

	public float _minVelocity;

	public float _maxVelocity;

	public float _knockbackSpeed;

	public float _knockbackTime;

	public Vector2 _fixedKnockbackDirection;

	protected float[] _knockbackInfo = new float[4];

	private float map(float s, float a1, float a2, float b1, float b2)
	{
		return b1 + (s - a1) * (b2 - b1) / (a2 - a1);
	}

	protected virtual void Start()
	{
		// Packed in the order sent with each hit: speed, time, direction x, direction y.
		_knockbackInfo[0] = _knockbackSpeed;
		_knockbackInfo[1] = _knockbackTime;
		_knockbackInfo[2] = _fixedKnockbackDirection.x;
		_knockbackInfo[3] = _fixedKnockbackDirection.y;
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		Pawn componentInChildren = coll.rigidbody.GetComponentInChildren<Pawn>();
		if (componentInChildren != null)
		{
			// With velocities 2..10 and damage 5..25, speed 6 gives 0.5 and damage 15; speed 12
			// clamps to 1 and gives 25.
			float num = Mathf.Clamp01(MapRange(coll.rigidbody.velocity.magnitude, _minVelocity, _maxVelocity, 0f, 1f));
			float damage = MapRange(num, 0f, 1f, _minDamage, _maxDamage);
			componentInChildren.ApplyDamage(new DamageDefine(DamageType.KNOCKBACK, damage, coll.contacts[0].point, _knockbackInfo, null, PawnType.PAWN_MISC));
		}
	}

	private float MapRange(float startValue, float a1, float a2, float b1, float b2)
	{
		return b1 + (startValue - a1) * (b2 - b1) / (a2 - a1);
	}
}
