/*
 * Lets the object be pushed. On start it scales the body's mass by _massMultiplier, and it ends
 * when the body nearly stops or after an optional time limit, restoring the mass. With
 * _onlyPushWhenDamaged it can start only after a pawn Damaged event since the last end.
 */
using UnityEngine;

public class PushableBehaviour : BaseBehaviour
{
	public bool _onlyPushWhenDamaged;
	public float _massMultiplier = 1;
	public float _pushTimeLimit;
	Rigidbody2D _objectRB;

	Pawn _pawn;
	bool _isDamaged;

	protected override void Awake()
	{
		base.Awake();
		_pawn = _objectRoot.GetComponentInChildren<Pawn>();
	}

	protected override void OnEnable()
	{
		_pawn.Damaged += PawnDamaged;
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		_pawn.Damaged -= PawnDamaged;
		base.OnDisable();
	}

	public override bool CanExecute()
	{
		return base.CanExecute() && (!_onlyPushWhenDamaged || _isDamaged);
	}

	protected override void InitiateInternal()
	{
		if (_pushTimeLimit > 0)
		{
			Invoke("Terminate", _pushTimeLimit);
		}
		_rbProxy.mass *= _massMultiplier;

		base.InitiateInternal();
	}

	protected override void ExecuteInternal()
	{
		// A speed below 0.1 units per second (squared, 0.01) counts as stopped.
		if (_rbProxy.velocity.sqrMagnitude < 0.01f)
		{
			Terminate();
		}
	}

	protected override void TerminateInternal()
	{
		// Dividing undoes the multiply done at start, e.g. mass 2 × 3 = 6 returns to 2.
		_rbProxy.mass /= _massMultiplier;
		CancelInvoke("Terminate");
		_isDamaged = false;
	}

	private void PawnDamaged(DamageDefine damageDefine)
	{
		_isDamaged = true;
	}
}
