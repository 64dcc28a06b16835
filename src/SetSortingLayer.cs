/*
 * In the editor, copies _sortingLayer and _sortingOrder onto this object's renderer whenever
 * inspector values change. The properties only store the values and leave the renderer alone.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour
{
	public string _sortingLayer;
	public int _sortingOrder;

	void OnValidate()
	{
		if (GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().sortingLayerName = _sortingLayer;
			GetComponent<Renderer>().sortingOrder = _sortingOrder;
		}
	}

	public string sortingLayer
	{
		get
		{
			return _sortingLayer;
		}
		set
		{
			_sortingLayer = value;
		}
	}

	public int sortingOrder
	{
		get
		{
			return _sortingOrder;
		}
		set
		{
			_sortingOrder = value;
		}
	}
}
