/*
 * Listens to the parent BehaviourManager's LateBehaviourChanged event and refreshes the cooldown
 * and do-once behaviours on this object. When the new behaviour lies under _behaviourHolder, they
 * are made ready again. Otherwise, if _startCoolDownWhenOtherBehaviourStart is set, their
 * cooldowns start and they are flagged as spawned.
 */
using UnityEngine;

public class RefreshCooldownWhenBehaviourStart : MonoBehaviour
{
	public GameObject _behaviourHolder;
	public bool _startCoolDownWhenOtherBehaviourStart;
	private BehaviourManager _manager;
	private CooldownBehaviour[] _coolDownBehavioursToRefresh;
	private DoOnceBehaviour[] _doOnceBehavioursToRefresh;

	void OnEnable()
	{
		_manager = gameObject.GetComponentInParent<BehaviourManager>();
		_manager.LateBehaviourChanged += TryRefresh;
		// Components are collected on each enable, so ones added while disabled are picked up the
		// next time.
		_coolDownBehavioursToRefresh = gameObject.GetComponents<CooldownBehaviour>();
		_doOnceBehavioursToRefresh = gameObject.GetComponents<DoOnceBehaviour>();
	}

	void OnDisable()
	{
		_manager.LateBehaviourChanged -= TryRefresh;
	}

	void TryRefresh(BaseBehaviour newBehaviour)
	{
		// IsChildOf is also true for the holder itself.
		if (newBehaviour.transform.IsChildOf(_behaviourHolder.transform))
		{
			foreach (CooldownBehaviour behaviour in _coolDownBehavioursToRefresh)
			{
				behaviour.CooldownComplete();
			}

			foreach (DoOnceBehaviour behaviour in _doOnceBehavioursToRefresh)
			{
				behaviour.ResetHasSpawned();
			}
		}
		else if (_startCoolDownWhenOtherBehaviourStart)
		{
			foreach (CooldownBehaviour behaviour in _coolDownBehavioursToRefresh)
			{
				behaviour.StartCooldown();
			}

			foreach (DoOnceBehaviour behaviour in _doOnceBehavioursToRefresh)
			{
				behaviour.FlagHasSpawned();
			}
		}
	}
}
