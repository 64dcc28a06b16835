/*
 * Base for sequence steps: EndSequence notifies subscribers such as PlaySequence that this step
 * has finished.
 */
using System;
using UnityEngine;

public class SequentiableBehaviour : MonoBehaviour
{
	public ActionDelegate<Action<SequentiableBehaviour>> SequenceCompleted = new ActionDelegate<Action<SequentiableBehaviour>>();

	protected virtual void EndSequence()
	{
		SequenceCompleted.Invoke(this);
	}
}
