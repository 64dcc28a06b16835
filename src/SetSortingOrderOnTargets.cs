/*
 * Stores a set of target objects and a sorting order value.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetSortingOrderOnTargets : MonoBehaviour
{
	public GameObject[] _targets;
	public int _sortingOrder;
}
