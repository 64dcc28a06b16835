/*
 * Lets other threads schedule work that must run on Unity's main thread. Work goes into a static
 * locked queue that Update drains every frame, and each item starts as a coroutine on this
 * component. Plain actions are wrapped so they run when their coroutine starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MainThreadDispatcherManager : MonoBehaviour
{
	private static readonly Queue<Action> _executionQueue = new Queue<Action>();

	public void Update()
	{
		// The lock is held while items run, so other threads wait until the whole queue has been
		// drained.
		lock (_executionQueue)
		{
			while (_executionQueue.Count > 0)
			{
				_executionQueue.Dequeue().Invoke();
			}
		}
	}

	public void Enqueue(IEnumerator action)
	{
		lock (_executionQueue)
		{
			_executionQueue.Enqueue(() =>
			{
				StartCoroutine(action);
			});
		}
	}

	public void Enqueue(Action action)
	{
		Enqueue(ActionWrapper(action));
	}


	private IEnumerator ActionWrapper(Action a)
	{
		a();
		yield return null;
	}

	void Awake()
	{
		GameUtil.MainThreadDispatcherManager = this;
	}
}
