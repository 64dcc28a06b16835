/*
 * Each call flips all listed objects together, the first call enabling them, without reading their
 * actual current state.
 */
using UnityEngine;

public class ToggleLinkedObjects : MonoBehaviour
{
    public GameObject[] _objectsToToggle;

    private bool _lastState = false;

    public void ToggleObjects ()
    {
        foreach (GameObject obj in _objectsToToggle)
        {
            obj.SetActive(!_lastState);
        }
        _lastState = !_lastState;
    }
}
