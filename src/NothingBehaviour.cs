/*
 * A behaviour with an empty execute step, leaving all lifecycle handling to BaseBehaviour.
 */
using UnityEngine;

public class NothingBehaviour : BaseBehaviour
{
	protected override void ExecuteInternal()
	{
	}
}
