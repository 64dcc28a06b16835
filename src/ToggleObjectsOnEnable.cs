/*
 * Each time this component is enabled, changes the state of each listed object: it restarts it,
 * turns it off, or flips its own active flag. The force flags choose the action, with
 * _forceToggleOn checked first.
 */
using UnityEngine;

public class ToggleObjectsOnEnable : MonoBehaviour
{
    public GameObject[] _gameObjects;
    public bool _forceToggleOn;
    public bool _forceToggleOff;
    public bool _onlyToggleOnce;

    private void OnEnable()
    {
        GameObject[] gameObjects = _gameObjects;
        foreach (GameObject gameObject in gameObjects)
        {
            if (gameObject != null)
            {
                if (_forceToggleOn)
                {
                    gameObject.SetActive(false);
                    gameObject.SetActive(true);
                }
                else if (_forceToggleOff)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    // Flips activeSelf, so an object that is inactive only because of a parent is
                    // still read as active and gets switched off.
                    gameObject.SetActive(!gameObject.activeSelf);
                }
            }
        }

        if (_onlyToggleOnce)
        {
            // Disabled components receive no OnEnable when their object is reactivated, so the
            // toggle does not repeat.
            base.enabled = false;
        }
    }
}
