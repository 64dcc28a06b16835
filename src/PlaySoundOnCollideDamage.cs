/*
 * Plays a named sound through the AudioManager whenever any DamageOnCollide under this object,
 * active or not, reports a dealt hit. The list is gathered again on each enable, and the same
 * array is used to unsubscribe on disable.
 */
using System;
using UnityEngine;

public class PlaySoundOnCollideDamage : MonoBehaviour
{
	public string _soundName;
	public AudioManager _audio;
	private DamageOnCollide[] _damageOnCollides;

	private void OnEnable()
	{
		this._damageOnCollides = base.GetComponentsInChildren<DamageOnCollide>(true);
		DamageOnCollide[] damageOnCollides = this._damageOnCollides;
		for(int i = 0; i < damageOnCollides.Length; i++)
		{
			DamageOnCollide collide = damageOnCollides[i];
			collide.DealtDamage += new Action(this.PlaySound);
		}
	}

	private void OnDisable()
	{
		DamageOnCollide[] damageOnCollides = this._damageOnCollides;
		for(int i = 0; i < damageOnCollides.Length; i++)
		{
			DamageOnCollide collide = damageOnCollides[i];
			collide.DealtDamage -= new Action(this.PlaySound);
		}
	}

	private void PlaySound()
	{
		this._audio.PlaySound(this._soundName);
	}
}
