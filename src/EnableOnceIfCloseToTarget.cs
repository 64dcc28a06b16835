/*
 * Condition holds only while the base test passes and the object is inactive.
 */
using UnityEngine;

public class EnableOnceIfCloseToTarget : EnableIfCloseToTarget
{
	protected override bool Condition()
	{
		return base.Condition() && !_objectToToggle.activeSelf;
	}
}
