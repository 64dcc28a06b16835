/*
 * Does the same restart, off or flip toggling as the on-enable version, but _delay seconds after
 * each enable, using Invoke.
 */
using UnityEngine;

public class ToggleObjectsOnEnableDelayed : MonoBehaviour
{
    public GameObject[] _gameObjects;
    public float _delay;
    public bool _forceToggleOn;
    public bool _forceToggleOff;
    public bool _onlyToggleOnce;

    private void OnEnable()
    {
        // Each enable schedules its own call, so enabling twice before the delay ends toggles
        // twice; in flip mode that returns the objects to their first state.
        Invoke("ToggleDelayed", _delay);
    }

    private void ToggleDelayed()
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
                    gameObject.SetActive(!gameObject.activeSelf);
                }
            }
        }

        if (_onlyToggleOnce)
        {
            // From here on the component stays disabled, so OnEnable schedules nothing more.
            base.enabled = false;
        }
    }
}
