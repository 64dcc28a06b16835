/*
 * Runs a set of behaviours on a physics object: each physics step it advances the behaviour that
 * is executing and may replace it with a higher-priority one. The list is sorted by priority, and
 * the first behaviour whose CanExecute passes is started, interrupting the current one when
 * allowed. After a switch it raises the change events and toggles the mesh renderer depending on
 * whether the behaviour has an animation. Facing direction, movement target and the PhysicsManager
 * are kept here for the behaviours to share.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BehaviourManager : MonoBehaviour {
	public Transform _spriteRoot;
	public BaseBehaviour _lastBehaviour = null;
	public List<BaseBehaviour> _behaviours;
	/// <summary>
	/// When set, the lastActiveDirection getter reads that manager's direction instead of this
	/// one's.
	/// </summary>
	public BehaviourManager _useDirectionFromOtherManager = null;
	public bool _canTurn;
	public BaseController _controller;

	private PhysicsManager _physicsManager;
	// The direction the player faces
	private Vector2 _lastActiveDirection = new Vector2(1.0f, 0.0f);
	// The target location behaviours use to move (or move and shoot)
	private Vector2 _behaviourTarget;
	// The manager's renderer
	private MeshRenderer _renderer;

	public ActionDelegate< Action< BaseBehaviour > > BehaviourChanged = new ActionDelegate< Action<BaseBehaviour> >();
	public ActionDelegate< Action< BaseBehaviour > > LateBehaviourChanged = new ActionDelegate< Action<BaseBehaviour> >();
	public ActionDelegate< Action< BehaviourEventType > > BehaviourEvent = new ActionDelegate<Action<BehaviourEventType>>();

	void Awake() {
		// Needs a Rigidbody2D on this object or a parent; the renderer comes from _spriteRoot if
		// one is assigned, otherwise from under the rigidbody's object.
		Transform parentRigidBody = GetComponentInParent<Rigidbody2D>().transform;
		VerifyPhysicsManager();

		// Cache the renderer
		_renderer = (_spriteRoot != null) ? _spriteRoot.GetComponentInChildren<MeshRenderer>() : parentRigidBody.GetComponentInChildren<MeshRenderer>();
	}

    /// <summary>
    /// Safe to call repeatedly: it returns early once cached, and it adds a PhysicsManager to the
    /// rigidbody object if none exists, so physicsManager is not null after Awake.
    /// </summary>
    public void VerifyPhysicsManager() {
        if (_physicsManager != null)
            return;

        Transform parentRigidBody = GetComponentInParent<Rigidbody2D>().transform;
        
        _physicsManager = parentRigidBody.GetComponent<PhysicsManager>();
        if (_physicsManager == null) {
            _physicsManager = parentRigidBody.gameObject.AddComponent<PhysicsManager>();
        }
    }

	void OnEnable() {
		// The renderer stays hidden until FixedUpdate finds an active behaviour that names an
		// animation.
		_renderer.enabled = false;
	}

	void OnDisable() {
		// Find the active behaviour
		BaseBehaviour activeBehaviour = _behaviours.Find(b => b.IsExecuting());
		if (activeBehaviour != null) {
			activeBehaviour.Terminate();
		}
		// Ending the running behaviour and then emptying the list means behaviours must be
		// registered again before the next enable does anything.
		_behaviours.Clear();
	}

	public void StopCurrentBehaviour() {
		// Find the active behaviour
		BaseBehaviour activeBehaviour = _behaviours.Find(b => b.IsExecuting());
		if (activeBehaviour != null) {
			activeBehaviour.Interrupt();
		}
	}

	void FixedUpdate() {
		bool bChanged = false;
		// Find the active behaviour
		BaseBehaviour activeBehaviour = _behaviours.Find(b => b.IsExecuting());
		if (activeBehaviour != null) {
			activeBehaviour.Execute();
			
			// A behaviour that finished during this Execute counts as inactive, so a replacement
			// can start in the same step.
			if (!activeBehaviour.IsExecuting()) {
				activeBehaviour = null;
			}
		}
		if (!activeBehaviour || activeBehaviour.CanBeInterrupted()) {
			// Sort the list by priority
			_behaviours.Sort(delegate (BaseBehaviour b1, BaseBehaviour b2) { return b1._priority != b2._priority ? b1._priority.CompareTo(b2._priority) : b1._subPriority.CompareTo(b2._subPriority); });
			
			// Find the first behaviour with the highest priority
			BaseBehaviour behaviourToExecute = null;
			BaseBehaviour otherBehaviour = null;
			for (int i = 0; i < _behaviours.Count && behaviourToExecute == null; i++) {
				otherBehaviour = _behaviours[i];
				if (otherBehaviour.CanExecute()) {
					behaviourToExecute = otherBehaviour;
				}
			}
			
			// Now execute and/or initiate the best one we have
			if (behaviourToExecute) {
				if (!activeBehaviour) {
					behaviourToExecute.Initiate();
					activeBehaviour = behaviourToExecute;
					bChanged = true;
				} else if (behaviourToExecute != activeBehaviour && behaviourToExecute._priority < activeBehaviour._priority) {
					activeBehaviour.Interrupt();
					behaviourToExecute.Initiate();
					activeBehaviour = behaviourToExecute;
					bChanged = true;
				}
			}

			// Execute the newly initiated behaviour
			if (bChanged) {
				// A behaviour that was just started gets its first Execute in the same physics
				// step.
				activeBehaviour.Execute();
			}
		}

		if (activeBehaviour != null) {
			// Check if we have something to show and update accordingly
			_renderer.enabled = activeBehaviour._animationName != string.Empty;
			if (_renderer.enabled) {
				activeBehaviour.UpdateAnimation();
			}
		}

		// If we have changed behaviours, send an event
		if (bChanged) {
			// BehaviourChanged listeners always run before LateBehaviourChanged listeners.
			BehaviourChanged.Invoke(activeBehaviour);
			LateBehaviourChanged.Invoke(activeBehaviour);
		}

		_lastBehaviour = activeBehaviour;
	}

	public void TriggerBehaviourEvent(BehaviourEventType type) {
		BehaviourEvent.Invoke(type);
	}

	public Vector2 lastActiveDirection {
		get {
			// While delegating, the setter still writes the local field, which this getter then
			// ignores.
			return _useDirectionFromOtherManager != null ? _useDirectionFromOtherManager._lastActiveDirection : _lastActiveDirection;
		}

		set {
			_lastActiveDirection = value;
		}
	}

	public PhysicsManager physicsManager {
		get {
			return _physicsManager;
		}
	}

	public Vector2 behaviourTarget {
		get {
			return _behaviourTarget;
		}
		set {
			_behaviourTarget = value;
		}
	}
}
