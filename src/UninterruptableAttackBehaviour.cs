/*
 * An attack whose CanBeInterrupted always returns false.
 */
using UnityEngine;


public class UninterruptableAttackBehaviour : AttackBehaviour
{
	public override bool CanBeInterrupted()
	{
		return false;
	}
}
