/*
 * Runs the death of a pawn. Termination either deactivates the object and marks its NotifyOnDone
 * for reuse, or schedules destruction after hiding or detaching the sprite and turning off
 * physics. Initiation saves the flying flag and sorting layer, arms _restoreOnNextEnable and
 * registers with the pawn through AddMustRestoreOnEnable; Restore puts these back and reverses the
 * toggled objects. Animation events can remove collision early, change the sorting layer or stop
 * knockback. While _isDead is set, CanExecute returns false until Restore clears it.
 */
using UnityEngine;
using XftWeapon;

public class DestroyBehaviour : KnockbackBehaviour {

	/* Unity Editor Members */
	public bool _destroyOnDeath;
	public float _destroyDelay;
	public bool _leaveBody;
	public bool _destroyAnimator;
	public float _bodyFadeTime;
	public float _bodyFinalAlpha = 1;
	public bool _knockedbackedOnDeath = true;
	public bool _disableCaching = false;

	private bool _isDead;
	
	private bool _removedCollison;
	private bool _originalWasFlying;

	private string _originalSortingLayerName = string.Empty;

	private bool _restoreOnNextEnable;

	private DestroyBehaviour[] _allDestroyBehaviour;

	protected override void InitiateInternal() {
		base.InitiateInternal();

		// The huge timer keeps the inherited execute step applying the decaying horizontal push
		// instead of terminating, and makes CanBeKnockbacked false here because it needs the timer
		// at zero.
		_knockbackTimer = 10000f; 

		_removedCollison = false;
		// Saved before death changes them so Restore can put them back.
		_originalWasFlying = _manager.physicsManager._isFlying;
		_originalSortingLayerName = _sprite.CachedRenderer.sortingLayerName;
		_restoreOnNextEnable = true;
		
		_pawn.AddMustRestoreOnEnable(this);
	}

	public void Restore()
    {
        // Only acts once per initiation; later calls without a new death do nothing.
        if(_restoreOnNextEnable)
        {
            _pawn.RestorePawn();
            _objectRoot.GetComponent<Rigidbody2D>().simulated = true;

			HookShotPoint hostShotPoint = _objectRoot.GetComponentInChildren<HookShotPoint>(true);
			if(hostShotPoint != null) {
				hostShotPoint.enabled = true;
			}

            _sprite.CachedRenderer.sortingLayerName = _originalSortingLayerName;
			_manager.physicsManager._isFlying = _originalWasFlying;

            // Reverses ToggleWhenBehaviourStart: objects it enables are turned off and objects it
            // disables are turned back on.
            ToggleWhenBehaviourStart tog = GetComponent<ToggleWhenBehaviourStart>();

			if (tog)
			{
                int iLength = tog._enableGameObjects.Length;
		        for(int i = 0; i < iLength; i++) {
			        tog._enableGameObjects[i].SetActive(false);
		        }

                int jLength = tog._disableGameObjects.Length;
		        for(int j = 0; j < jLength; j++) {
			        tog._disableGameObjects[j].SetActive(true);
		        }
            }
            
			_isDead = false;
			_restoreOnNextEnable = false;
        }
    }

	protected override void TerminateInternal() {
		base.TerminateInternal();

		// Base termination, which clears knockback, runs every time, but the death handling below
		// runs only once.
		if(_isDead) return;
		_isDead = true;

		// With caching on, an object with NotifyOnDone and no CorruptedMonster is deactivated and
		// marked reusable; the method returns even when it was already inactive, so the destroy
		// path never runs for it.
		if (!_disableCaching)
		{
			NotifyOnDone notify = _rbProxy.transform.GetComponent<NotifyOnDone>();
			CorruptedMonster corruptedMonster = _rbProxy.transform.GetComponent<CorruptedMonster>();
			
			if (notify && !corruptedMonster)
			{
				if (notify.gameObject.activeSelf)
				{
					_rbProxy.transform.gameObject.SetActive(false);
					notify._disableDestroyEvent = true;
					notify.CanBeReused(true);
					
					// if just disabled, stuck in OnEneable, most probably will create a lot of clones in CloneManager
					Destroy(notify);
				}
				
				return;
			}
		}
		
		// Without _destroyOnDeath nothing is hidden, disabled or destroyed.
		if(_destroyOnDeath) {
			Invoke("SelfDestroy", _destroyDelay);

			if(_leaveBody) {
				// Sort updates stop and the sprite is moved to the root's parent, so destroying
				// the root in SelfDestroy leaves the body behind.
				SpriteSortLocation[] ss = _sprite.GetComponentsInChildren<SpriteSortLocation>();
				for(int i = 0; i < ss.Length; i++) {
					ss[i].enabled = false;
				}

				// A fade is only added for a final alpha below 1; the default of 1 keeps the body
				// opaque.
				if(_bodyFinalAlpha < 1) {
					Tk2dFadeOverTime fb = _sprite.gameObject.AddComponent<Tk2dFadeOverTime>();
					fb._finalAlpha = _bodyFinalAlpha;
					fb._fadeTime = _bodyFadeTime;
				}
				_sprite.transform.parent = _objectRoot.transform.parent;
				
				if(_destroyAnimator) {
					Destroy(_animator);
				}
				else {
					_animator.enabled = false;
				}
			}
			else {
				_sprite.gameObject.SetActive(false);
			}

			// Skipped when the RemoveCollision event already did the same work.
			if(!_removedCollison) {
				_objectRoot.GetComponent<Rigidbody2D>().simulated = false;
				
				HookShotPoint hostShotPoint = _objectRoot.GetComponentInChildren<HookShotPoint>(true);
				if(hostShotPoint != null) {
					hostShotPoint.enabled = false;
				}
			}

			// A disabled manager component gets no Unity updates.
			_manager.enabled = false;
		}
	}

	protected override bool CanBeKnockbacked() {
		// Needs _knockbackTimer at zero, which the large value set in InitiateInternal prevents
		// while this behaviour runs.
		return base.CanBeKnockbacked() && _knockedbackedOnDeath && _knockbackTimer == 0;
	}

	public override bool CanExecute() {
		return !(_isDead);
	}

	private void SelfDestroy() {
		// Unity destroys the object at the end of the frame, so the NotifyOnDone lookup below
		// still works.
		Destroy(_objectRoot);

		NotifyOnDone notify = _rbProxy.transform.GetComponent<NotifyOnDone>();

		if(notify != null) {
			notify._disableDestroyEvent = true;
			notify.ManualDestroyNotify();
		}
	}

	protected override void EventTriggered(string eventName, string eventArg) {
		// Only RemoveCollision, ChangeSortingLayer and StopKnockback are handled; other event
		// names are ignored.
		if(eventName == "RemoveCollision") {
			_removedCollison = true;
			_objectRoot.GetComponent<Rigidbody2D>().simulated = false;
			
			HookShotPoint hostShotPoint = _objectRoot.GetComponentInChildren<HookShotPoint>(true);
			if(hostShotPoint != null) {
				hostShotPoint.enabled = false;
			}
		}
		else if(eventName == "ChangeSortingLayer") {
			// Stores the layer in use just before the change, and Restore returns to it.
			_originalSortingLayerName = _sprite.CachedRenderer.sortingLayerName;
			_sprite.CachedRenderer.sortingLayerName = eventArg;
		}
		else if(eventName == "StopKnockback") {
			// Zero horizontal speed ends the inherited per-frame push.
			_horizontalSpeed = 0;
			_manager.physicsManager._isFlying = true;
			_manager.physicsManager.ApplyExternalImpulse(Vector2.zero);
		}
	}
}
