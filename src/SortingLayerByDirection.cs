/*
 * Each frame, picks the entry whose direction best matches the manager's last active direction,
 * then applies its sorting layer and z offset to the renderer.
 */
using UnityEngine;

public class SortingLayerByDirection : MonoBehaviour
{
	[System.Serializable]
	public struct DirectionLayerPair
	{
		public Vector2 direction;
		public string layer;
		public float zLocalPosition;
	}

	public BehaviourManager _directionObject;
	public DirectionLayerPair[] _directionLayerPairs;
	DirectionLayerPair _lastUsedSettings;
	
	void LateUpdate()
	{
		// The highest dot product wins and ties keep the earlier entry. Direction lengths are not
		// normalized, so a longer direction scores higher.
		DirectionLayerPair output = _directionLayerPairs[0];
		float dotMax = float.NegativeInfinity;

		foreach (DirectionLayerPair pair in _directionLayerPairs)
		{
			float dot = Vector2.Dot(pair.direction, _directionObject.lastActiveDirection);

			if (dot > dotMax)
			{
				output = pair;
				dotMax = dot;
			}
		}

		if (output.direction != _lastUsedSettings.direction)
		{
			GetComponent<Renderer>().sortingLayerName = output.layer;
			// The previous entry's offset is removed before the new one is added, so switching
			// from 0.1 to 0.3 moves z by +0.2. A change is detected by comparing directions only.
			float newZPos = transform.localPosition.z - _lastUsedSettings.zLocalPosition + output.zLocalPosition;
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, newZPos);
			_lastUsedSettings = output;
		}
	}
}
