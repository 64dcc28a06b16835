/*
 * On the first frame where GameUtil reports a nonzero input direction or any pressed button,
 * activates the _toggleOn objects and deactivates the _toggleOff ones. After that frame it does
 * nothing.
 */
using UnityEngine;
using Rewired;

public class ToggleOnPlayerMovement : MonoBehaviour
{
    public GameObject[] _toggleOn;
    public GameObject[] _toggleOff;

    bool _playerMoved;

    private void LateUpdate()
    {
        if (!_playerMoved)
        {
            var dir = GameUtil.Input.GetInputDirection(true, 0.2f);
            if (dir != Vector2.zero  || GameUtil.AnyButtonPressed(true))
            {
                _playerMoved = true;
                foreach (var elem in _toggleOn)
                {
                    elem.SetActive(true);
                }

                foreach (var elem in _toggleOff)
                {
                    elem.SetActive(false);
                }
            }
        }
    }
}
