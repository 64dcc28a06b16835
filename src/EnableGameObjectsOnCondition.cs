/*
 * On enable, activates each listed object according to a per-index condition that subclasses can
 * override. On disable, it deactivates all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableGameObjectsOnCondition : MonoBehaviour
{
    public List<GameObject> _toggleObjects = new List<GameObject>();

    protected virtual void OnEnable() {
        int index = 0;
        foreach(GameObject toggleObject in _toggleObjects) {
            toggleObject.SetActive(Condition(index));
            ++index;
        }
    }

    protected virtual void OnDisable() {
        foreach(GameObject toggleObject in _toggleObjects) {
            toggleObject.SetActive(false);
        }
    }

    /// <summary>
    /// The index is the object's position in _toggleObjects. By default every object is enabled.
    /// </summary>
    protected virtual bool Condition(int indexOfToggleGameObject) {
        return true;
    }
}
