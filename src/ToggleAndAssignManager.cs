/*
 * Hands out objects from a shared pool one at a time, in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleAndAssignManager : MonoBehaviour {
    public List<GameObject> _potentialObjects = new List<GameObject>();

    public GameObject GetObjectOwnership()
    {
        // Each object is removed as it is given out, so no two callers receive the same one. Once
        // the list is empty, every call returns null.
        if(_potentialObjects.Count > 0)
        {
            GameObject gameObject = _potentialObjects[0];
            _potentialObjects.RemoveAt(0);
            return gameObject;
        }
        else
        {
            return null;
        }
    }
}
