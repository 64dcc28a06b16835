/*
 * Starts cooldowns and flags do-once behaviours on this object when a behaviour under
 * _behaviourHolder is replaced. A BehaviourChanged event for a behaviour under the holder arms
 * _behaviourStarted, and the next event of any kind fires the refresh.
 */
using UnityEngine;

public class StartCooldownWhenBehaviourEnd : MonoBehaviour
{
	public GameObject _behaviourHolder;
	private BehaviourManager _manager;
	private CooldownBehaviour[] _coolDownBehavioursToRefresh;
	private DoOnceBehaviour[] _doOnceBehavioursToRefresh;
	private bool _behaviourStarted;

	void OnEnable()
	{
		_manager = gameObject.GetComponentInParent<BehaviourManager>();
		_manager.BehaviourChanged += TryRefresh;
		_behaviourStarted = false;
		_coolDownBehavioursToRefresh = gameObject.GetComponents<CooldownBehaviour>();
		_doOnceBehavioursToRefresh = gameObject.GetComponents<DoOnceBehaviour>();
	}

	void OnDisable()
	{
		_manager.BehaviourChanged -= TryRefresh;
	}

	void TryRefresh(BaseBehaviour newBehaviour)
	{
		// The refresh runs before the new behaviour is checked, so when one behaviour under the
		// holder follows another, the first one's end still starts cooldowns and the second
		// re-arms the flag.
		if (_behaviourStarted)
		{
			foreach (CooldownBehaviour behaviour in _coolDownBehavioursToRefresh)
			{
				behaviour.StartCooldown();
			}

			foreach (DoOnceBehaviour behaviour in _doOnceBehavioursToRefresh)
			{
				behaviour.FlagHasSpawned();
			}

			_behaviourStarted = false;
		}
		if (newBehaviour.transform.IsChildOf(_behaviourHolder.transform))
		{
			_behaviourStarted = true;
		}
	}
}
