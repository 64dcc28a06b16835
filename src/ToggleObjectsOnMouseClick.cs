using UnityEngine;

/// <summary>
/// Toggles the objects when this object's collider is clicked.
/// </summary>
public class ToggleObjectsOnMouseClick : MonoBehaviour
{
    public GameObject[] _gameObjects;
    public bool _forceToggleOn;
    public bool _forceToggleOff;
    public bool _onlyToggleOnce;

    private void OnMouseDown()
    {
        if (_onlyToggleOnce && !base.enabled)
        {
            return;
        }
        GameObject[] gameObjects = _gameObjects;
        foreach (GameObject gameObject in gameObjects)
        {
            if (_forceToggleOn)
            {
                // The off-then-on pair makes the object's OnEnable run again even when it was
                // already active.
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

        if (_onlyToggleOnce)
        {
            // Disabling the component does not stop OnMouseDown in Unity; the check at the top
            // skips clicks while it is disabled.
            base.enabled = false;
        }
    }
}
