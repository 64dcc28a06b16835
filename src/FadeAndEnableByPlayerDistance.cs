/*
 * Fades sprites and toggles groups of objects based on the distance from this object to the
 * closest target. The distance is measured every frame, and the work runs only when it changes.
 */
using UnityEngine;
using System;

public class FadeAndEnableByPlayerDistance : MonoBehaviour {

	[Serializable]
	public class ObjectAndDistancePair
	{
		public GameObject[] _objectsToEnable;
		public GameObject[] _objectsToDisable;
		public float _enableDistance;
	}

	public tk2dBaseSprite[] _spritesToFade;
	public float _minOpacityDistance;
	public float _maxOpacityDistance;
	public ObjectAndDistancePair[] _objectDistancePairs;

	private float _distance;
	private float _oldDistance;
	public ObjectTarget _target;

	void Update () 
	{
		_distance = Vector2.Distance(_target.GetClosestTarget(transform).transform.position, gameObject.transform.position);

		// _oldDistance starts at 0, so the first frame updates unless the distance is exactly
		// zero.
		if (_distance != _oldDistance)
		{
			UpdateObjectsState();
			_oldDistance = _distance;
		}
	}

	/// <summary>
	/// Opacity is 0 at the min-opacity distance and 1 at the max-opacity distance, linear in
	/// between and clamped. With min 10 and max 4, a distance of 7 gives (10 - 7) / (10 - 4) = 0.5.
	/// </summary>
	private void UpdateObjectsState()
	{
		//update fadeout objects
		float opacity = Mathf.Clamp01((_minOpacityDistance - _distance) / (_minOpacityDistance - _maxOpacityDistance));
		for (int spriteIndex=0;spriteIndex<_spritesToFade.Length; spriteIndex++)
		{
			// Keeps each sprite's RGB and replaces only its alpha.
			_spritesToFade[spriteIndex].color = new Color(
				_spritesToFade[spriteIndex].color.r, 
				_spritesToFade[spriteIndex].color.g, 
				_spritesToFade[spriteIndex].color.b, 
				opacity);
		}

		//update enable objects
		for (int pairIndex=0; pairIndex<_objectDistancePairs.Length; pairIndex++)
		{
			// Enabling needs a distance strictly below the threshold. An object listed in several
			// pairs ends with the state of the last pair that lists it.
			bool shouldEnable		
				= _distance < _objectDistancePairs[pairIndex]._enableDistance;

			for (int goIndex=0; goIndex<_objectDistancePairs[pairIndex]._objectsToEnable.Length; goIndex++)
			{
				if(_objectDistancePairs[pairIndex]._objectsToEnable[goIndex] != null) 
				{	
					_objectDistancePairs[pairIndex]._objectsToEnable[goIndex].SetActive(shouldEnable);
				}
			}

			for (int goIndex=0; goIndex<_objectDistancePairs[pairIndex]._objectsToDisable.Length; goIndex++)
			{
				if(_objectDistancePairs[pairIndex]._objectsToDisable[goIndex] != null) 
				{	
					_objectDistancePairs[pairIndex]._objectsToDisable[goIndex].SetActive(!shouldEnable);
				}
			}
		}
	}
}
