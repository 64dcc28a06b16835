/*
 * Runs once and then blocks itself: _hasSpawned starts as _startInactive, is set on termination,
 * and is cleared by ResetHasSpawned or, with _resetOnDisable, on disable. Listed objects are
 * enabled at initiation when no event is named, otherwise when that event fires; termination
 * disables another list and can force a final facing direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoOnceBehaviour : BaseBehaviour {

	/* Unity Editor Members */
	public bool _resetOnDisable;
	public bool _startInactive;
	public bool _allowMovement;
	public Vector2 _finalDirection;
	public bool _terminateOnDisable;

	public string _enableEvent;
	public List<GameObject> _enableObjects = new List<GameObject>();
	public List<GameObject> _disableObjects = new List<GameObject>();

	/* Delegates */ 
	public ActionDelegate<System.Action> ResetBehaviour = new ActionDelegate<System.Action>();

	private bool _hasSpawned;

	protected override void OnDisable() {
		if(_resetOnDisable) {
			ResetHasSpawned();
		}

		if(_terminateOnDisable && _isExecuting) {
			Terminate();
		}
		
		base.OnDisable();
	}

	protected override void Awake() {
		base.Awake();
		// A true _startInactive keeps CanExecute false until ResetHasSpawned is called.
		_hasSpawned = _startInactive;
	}
	
	protected override void InitiateInternal() {
		base.InitiateInternal();

		// An empty event name enables the objects now; otherwise EventTriggered enables them.
		if(_enableEvent == string.Empty || _enableEvent == string.Empty) {
			foreach(GameObject enableObject in _enableObjects) {
				enableObject.SetActive(true);
			}
		}
	}

	protected override void ExecuteInternal() {
		// With _allowMovement the base execute step is skipped entirely.
		if(!_allowMovement) {
			base.ExecuteInternal();
		}
	}

	protected override void TerminateInternal() {
		base.TerminateInternal();

		if(_finalDirection != Vector2.zero)
			_lastActiveDirection = _finalDirection;

		// A termination from OnDisable on an inactive object with _resetOnDisable leaves the flag
		// clear, matching the reset just done.
		if(gameObject.activeInHierarchy || !_resetOnDisable) {
			_hasSpawned = true;
		}

		foreach(GameObject disableObject in _disableObjects) {
			disableObject.SetActive(false);
		}
	}

	public override bool CanExecute() {
		return !_hasSpawned;
	}

	public void ResetHasSpawned() {
		_hasSpawned = false;
	}

	public void FlagHasSpawned() {

		// ResetBehaviour listeners fire only when the flag goes from false to true.
		if(!_hasSpawned) {
			ActionDelegateOverride.Invoke(ResetBehaviour);
		}

		_hasSpawned = true;
	}

	protected override void EventTriggered(string eventName, string eventArg) {
		if(eventName == _enableEvent) {
			foreach(GameObject enableObject in _enableObjects) {
				enableObject.SetActive(true);
			}
		}
	}
}
