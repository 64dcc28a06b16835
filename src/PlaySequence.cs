/*
 * Runs phases of sequence steps in order. Each phase's objects are activated, and every step
 * component under them is counted and subscribed to; the next phase starts once all of them have
 * reported completion. Awake also works as a reset that deactivates all phase objects and refills
 * the phase queue, and it is called again on restart and on some disables. When the queue empties,
 * SequenceCompleted fires and the object can deactivate itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlaySequence : MonoBehaviour
{
	[Serializable]
	public class SequencePhaseDefine
	{
		public List<SequentiableBehaviour> _sequenceObjects = new List<SequentiableBehaviour>();
	}

	public List<SequencePhaseDefine> _sequencePhases = new List<SequencePhaseDefine>();

	public bool _restartOnEnable;

	public bool _resetProgressOnEnable;

	public bool _stopSequenceOnDisable;

	public bool _disableSelfWhenSequenceDone;

	public ActionDelegate<Action<PlaySequence>> SequenceCompleted = new ActionDelegate<Action<PlaySequence>>();

	/// <summary>
	/// Phases not yet started; each phase is removed from the front as it begins.
	/// </summary>
	private List<SequencePhaseDefine> _activeSequence;

	private SequencePhaseDefine _currentPhase;

	/// <summary>
	/// Steps in the current phase that have not yet reported completion.
	/// </summary>
	private int _sequenceToComplete;

	private bool _isInitialized;

	private void Awake()
	{
		// Drops the subscriptions left over from a phase that was cut short, so stale completions
		// cannot advance a later run.
		if (_currentPhase != null)
		{
			foreach (SequentiableBehaviour sequenceObject in _currentPhase._sequenceObjects)
			{
				SequentiableBehaviour[] componentsInChildren = sequenceObject.GetComponentsInChildren<SequentiableBehaviour>(true);
				foreach (SequentiableBehaviour sequentiableBehaviour in componentsInChildren)
				{
					sequentiableBehaviour.SequenceCompleted -= SequentiableBehaviourCompleted;
				}
			}
		}
		_currentPhase = null;
		_sequenceToComplete = 0;
		foreach (SequencePhaseDefine sequencePhase in _sequencePhases)
		{
			foreach (SequentiableBehaviour sequenceObject2 in sequencePhase._sequenceObjects)
			{
				sequenceObject2.gameObject.SetActive(false);
			}
		}
		_activeSequence = new List<SequencePhaseDefine>(_sequencePhases);
	}

	private void Start()
	{
		StartSequenceNextPhase();
		_isInitialized = true;
	}

	private void OnEnable()
	{
		// Restarts only after Start has run, and only if the sequence finished, was reset on disable,
		// or progress resets on enable.
		if (_restartOnEnable && (_activeSequence.Count == 0 || _resetProgressOnEnable || _currentPhase == null) && _isInitialized)
		{
			Awake();
			StartSequenceNextPhase();
		}
	}

	private void OnDisable()
	{
		// Resets on disable when progress resets on enable, so the next enable begins from the
		// first phase; a finished sequence keeps its empty queue for OnEnable to see.
		if (_stopSequenceOnDisable || (_restartOnEnable && _resetProgressOnEnable && _isInitialized))
		{
			Awake();
			if (base.gameObject.activeSelf)
			{
				base.gameObject.SetActive(false);
			}
		}
	}

	private void StartSequenceNextPhase()
	{
		if (_currentPhase != null)
		{
			foreach (SequentiableBehaviour sequenceObject in _currentPhase._sequenceObjects)
			{
				sequenceObject.gameObject.SetActive(false);
			}
		}
		if (_activeSequence.Count > 0)
		{
			foreach (SequentiableBehaviour sequenceObject2 in _activeSequence[0]._sequenceObjects)
			{
				try
				{
					sequenceObject2.gameObject.SetActive(true);
				}
				catch
				{
					Debug.Log("Assert in sequence of " + base.gameObject.name);
				}
				// Includes inactive children and re-enables disabled step components, so each one
				// can run and report again.
				SequentiableBehaviour[] componentsInChildren = sequenceObject2.GetComponentsInChildren<SequentiableBehaviour>(true);
				SequentiableBehaviour[] array = componentsInChildren;
				foreach (SequentiableBehaviour sequentiableBehaviour in array)
				{
					if (!sequentiableBehaviour.enabled)
					{
						sequentiableBehaviour.enabled = true;
					}
					_sequenceToComplete++;
					sequentiableBehaviour.SequenceCompleted += SequentiableBehaviourCompleted;
				}
			}
			_currentPhase = _activeSequence[0];
			_activeSequence.RemoveAt(0);
			// A phase with no step components advances at once, recursing through any empty
			// phases.
			if (_sequenceToComplete == 0)
			{
				StartSequenceNextPhase();
			}
		}
		else
		{
			// Fires with this instance once no phases remain.
			SequenceCompleted.Invoke(this);
			if (_disableSelfWhenSequenceDone)
			{
				base.gameObject.SetActive(false);
			}
		}
	}

	private void SequentiableBehaviourCompleted(SequentiableBehaviour completedSequence)
	{
		_sequenceToComplete--;
		// Each step unsubscribes after its first report, so repeated completions from it are not
		// counted twice.
		completedSequence.SequenceCompleted -= SequentiableBehaviourCompleted;
		if (_sequenceToComplete == 0)
		{
			StartSequenceNextPhase();
		}
	}
}
