/*
 * The first enable records each transform's local position, and later enables put them back, so
 * the objects start from the same spot each time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResetLocalPositionOnEnable : MonoBehaviour
{
	public Transform[] _transforms;

	private List<Vector3> _initialLocalPositions = new List<Vector3>();

	private void OnEnable()
	{
		if (_initialLocalPositions.Count < _transforms.Length)
		{
			Transform[] transforms = _transforms;
			foreach (Transform transform in transforms)
			{
				_initialLocalPositions.Add(transform.localPosition);
			}
			return;
		}
		for (int j = 0; j < _initialLocalPositions.Count; j++)
		{
			_transforms[j].localPosition = _initialLocalPositions[j];
		}
	}
}
