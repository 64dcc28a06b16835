/*
 * Registers itself with an assigned ToggleCooldownObjectOnEnable and starts hidden, and it removes
 * itself from that list when destroyed. When disabled, it also turns its own active flag off.
 */
using UnityEngine;

public class SpawnedCooldownObject : BaseCooldownObject
{
	public  ToggleCooldownObjectOnEnable _cooldownManager;

	void Awake()
	{
		if(_cooldownManager)
		{
			_cooldownManager._cooldownObjects.Add(this);
			gameObject.SetActive(false);
		}
	}

	void OnDisable()
	{
		if(gameObject.activeSelf)
			gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if(_cooldownManager)
		{
			_cooldownManager._cooldownObjects.Remove(this);
		}
	}
}
