/*
 * When enabled, moves and rotates this object to the transform of the first entry whose flag is
 * set in the current save. List order decides priority; with no match, the object stays where it
 * is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VariableStartPoint : MonoBehaviour
{
	[Serializable]
	public class FlagStartPoint
	{
		public GameFlag flag;
		public Transform newTransform;
	}

	public List<FlagStartPoint> _flagStartPoints = new List<FlagStartPoint>();

	private void OnEnable()
	{
		FlagStartPoint point = _flagStartPoints.FirstOrDefault(p => SaveManager.GetInstance().currentSaveGame.HasFlag(p.flag, false));

		if(point != null)
		{
			transform.position = point.newTransform.position;
			transform.rotation = point.newTransform.rotation;
		}
	}
}
