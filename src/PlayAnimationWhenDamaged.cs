/*
 * Restarts the given tk2d animation from its first frame whenever the pawn loses health below max.
 * With _dontPlayWhenDead set, a hit that leaves health at zero or below plays nothing.
 */
using System;
using UnityEngine;

public class PlayAnimationWhenDamaged : MonoBehaviour
{
	public string _animationToPlay;
	public Pawn _pawn;
	public tk2dSpriteAnimator _animator;
	public bool _dontPlayWhenDead = true;

	private void OnEnable()
	{
		this._pawn.ValueChanged += new Action<float, float>(this.OnDamaged);
	}

	private void OnDisable()
	{
		this._pawn.ValueChanged -= new Action<float, float>(this.OnDamaged);
	}

	private void OnDamaged(float healthChange, float newHealth)
	{
		if(healthChange < 0f && this._pawn.health < this._pawn.maxHealth)
		{
			if(!this._dontPlayWhenDead || newHealth > 0f)
			{
				this._animator.StopAndResetFrame();
				this._animator.Play(this._animationToPlay);
			}
		}
	}
}
