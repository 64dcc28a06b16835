/*
 * Registers its GameObject with the WaterfallAudioManager on the object tagged _audioObjectTag
 * when enabled, and removes it on disable. The manager is cached once found; if no tagged object
 * exists, the enable is skipped and tried again on the next enable.
 */
using UnityEngine;

public class WaterfallAudioObject : MonoBehaviour
{
	public string _audioObjectTag;
	WaterfallAudioManager _manager;

	void OnEnable()
	{
		if (_manager == null)
		{
			GameObject managerGO = GameObject.FindGameObjectWithTag(_audioObjectTag);
			if (managerGO != null)
			{
				_manager = managerGO.GetComponent<WaterfallAudioManager>();
			}
			else
			{
				return;
			}
		}

		_manager.AddGameObject(this.gameObject);
	}

	void OnDisable()
	{
		if (_manager != null)
		{
			_manager.RemoveGameObject(this.gameObject);
		}
	}
}
