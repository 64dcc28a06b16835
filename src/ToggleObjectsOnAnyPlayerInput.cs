/*
 * Each frame, once any button is pressed, activates one list of objects and deactivates another.
 * With _buttonsOnly off, a non-zero direction also counts as input.
 */
using UnityEngine;

public class ToggleObjectsOnAnyPlayerInput : MonoBehaviour
{
    public GameObject[] _objectsToEnable;
    public GameObject[] _objectsToDisable;
    public bool _buttonsOnly = true;

    private void LateUpdate()
    {
        // Keeps running after the first input, so later input applies the same states again. That
        // has no further effect unless something else has changed them.
        if ((!_buttonsOnly && GameUtil.Input.GetInputDirection(true, 0.2f, "Horizontal", "Vertical", false) != Vector2.zero) || GameUtil.AnyButtonPressed(true))
        {
            GameObject[] objectsToEnable = _objectsToEnable;
            foreach (GameObject gameObject in objectsToEnable)
            {
                gameObject.SetActive(true);
            }

            GameObject[] objectsToDisable = _objectsToDisable;
            foreach (GameObject gameObject2 in objectsToDisable)
            {
                gameObject2.SetActive(false);
            }
        }
    }
}
