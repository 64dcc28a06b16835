/*
 * Fall behaviour that, when entered straight from a ClimberFollowObjectBehaviour, keeps that
 * behaviour's animation for _moveAnimFallDelay seconds before switching to its own fall animation.
 */
using UnityEngine;

public class ClimberFallBehaviour : FallBehaviour
{
	public float _moveAnimFallDelay = 0.3f;

	private float _moveAnimFallTimer;

	private string _fallAnimName;

	protected override void Awake()
	{
		// Caches the configured fall animation before base setup, because InitiateInternal
		// overwrites _animationName.
		this._fallAnimName = this._animationName;
		base.Awake();
	}

	protected override void InitiateInternal()
	{
		if (this._manager._lastBehaviour is ClimberFollowObjectBehaviour)
		{
			this._moveAnimFallTimer = this._moveAnimFallDelay;
			this._animationName = this._manager._lastBehaviour._animationName;
		}
		else
		{
			this._animationName = this._fallAnimName;
		}
		base.InitiateInternal();
	}

	protected override void ExecuteInternal()
	{
		if (this._moveAnimFallTimer > 0f)
		{
			this._moveAnimFallTimer -= Time.deltaTime;
			if (this._moveAnimFallTimer <= 0f)
			{
				this._animationName = this._fallAnimName;
			}
		}
		base.ExecuteInternal();
	}
}
