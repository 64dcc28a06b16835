/*
 * Starts cooldowns and flags do-once behaviours on this object as soon as a behaviour under
 * _behaviourHolder begins, using the parent manager's LateBehaviourChanged event. The components
 * are gathered on each enable, and the handler is removed on disable so a disabled object ignores
 * changes.
 */
using UnityEngine;

public class StartCooldownWhenBehaviourStart : MonoBehaviour
{
	public GameObject _behaviourHolder;
	private BehaviourManager _manager;
	private CooldownBehaviour[] _coolDownBehavioursToRefresh;
	private DoOnceBehaviour[] _doOnceBehavioursToRefresh;

	void OnEnable()
	{
		_manager = gameObject.GetComponentInParent<BehaviourManager>();
		_manager.LateBehaviourChanged += TryRefresh;
		_coolDownBehavioursToRefresh = gameObject.GetComponents<CooldownBehaviour>();
		_doOnceBehavioursToRefresh = gameObject.GetComponents<DoOnceBehaviour>();
	}

	void OnDisable()
	{
		_manager.LateBehaviourChanged -= TryRefresh;
	}

	void TryRefresh(BaseBehaviour newBehaviour)
	{
		if (newBehaviour.transform.IsChildOf(_behaviourHolder.transform))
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
