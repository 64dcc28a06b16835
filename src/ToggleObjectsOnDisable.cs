/*
 * When this component is disabled, changes the state of each listed object: it restarts it, turns
 * it off, or flips it, depending on the force flags.
 */
using UnityEngine;

public class ToggleObjectsOnDisable : MonoBehaviour
{
    public GameObject[] _gameObjects;
    public bool _forceToggleOn;
    public bool _forceToggleOff;
    public bool _onlyToggleOnce;

    private void OnDisable()
    {
        GameObject[] gameObjects = _gameObjects;
        foreach (GameObject gameObject in gameObjects)
        {
            if (gameObject != null)
            {
                // _forceToggleOn takes priority over _forceToggleOff. Switching off and then on
                // makes an already active object run its disable and enable callbacks again.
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
                    gameObject.SetActive(!gameObject.activeSelf);
                }
            }
        }

        if (_onlyToggleOnce)
        {
            // A disabled component gets no further OnDisable when its object is later deactivated,
            // and no OnEnable to re-arm it, so the toggle happens only this once.
            base.enabled = false;
        }
    }
}
