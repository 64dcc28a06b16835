/*
 * Declares a cooldown behaviour type that adds nothing of its own.
 */
using UnityEngine;

public class DuplicateBehaviour : CooldownBehaviour
{
	
}
