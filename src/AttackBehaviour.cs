using UnityEngine;

/// <summary>
/// Base of the player's and the monsters' attacks: a cooldown behaviour that knows the character's
/// pawn and sound player. Attacks brake and cut upward momentum like an idle unless a subclass says
/// otherwise, and can be interrupted unless a subclass says otherwise.
/// </summary>
public class AttackBehaviour : CooldownBehaviour
{
	/* Members */

	protected Pawn _pawn;
	protected AudioManager _audioManager;

	/* Unity Methods */

	protected override void Awake()
	{
		base.Awake();
		_pawn = _objectRoot.GetComponentInChildren<Pawn>();
		_audioManager = _objectRoot.GetComponentInChildren<AudioManager>();
	}
}
