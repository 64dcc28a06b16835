/*
 * Tracks whether an element is available or used. Each actual change of state replays the matching
 * GameObject by turning it off and then on. Setting the state it already has does nothing, and a
 * missing object leaves the state unchanged.
 */
using UnityEngine;

public class UIElement : MonoBehaviour
{
	public GameObject _enableWhenAvailable;
	public GameObject _enableWhenUsed;
	public tk2dSprite _sprite;

	bool _isAvailable;
	
	void MakeElementAvailable()
	{
		if (!_isAvailable && _enableWhenAvailable)
		{
			// Deactivating first makes the object's enable logic run again even if it was still
			// active.
			_enableWhenAvailable.SetActive(false);
			_enableWhenAvailable.SetActive(true);

			_isAvailable = true;
		}
	}

	void UseElement()
	{
		if (_isAvailable && _enableWhenUsed)
		{
			_enableWhenUsed.SetActive(false);
			_enableWhenUsed.SetActive(true);

			_isAvailable = false;
		}
	}

	public bool isAvailable
	{
		get
		{
			return _isAvailable;
		}
		set
		{
			if (value)
			{
				MakeElementAvailable();
			}
			else
			{
				UseElement();
			}
		}
	}
}
