/*
 * Walks horizontally from the stick during cinematics. The direction is read from input only while
 * not executing, or again on the UpdateInput event, and is reduced to an x of -1, 0 or 1.
 */
using UnityEngine;

public class PlayerCinematicWalkBehaviour : MoveBehaviour 
{
    void Update()
    {
        if (!_isExecuting)
        {
            _direction = new Vector2(_manager._controller.GetInputDirection().x, 0);

            if (_direction.sqrMagnitude != 0)
                _direction.Normalize();
        }
    }

    protected override void EventTriggered(string eventName, string eventArg)
    {
        if (eventName == "UpdateInput")
        {
            _direction = new Vector2(_manager._controller.GetInputDirection().x, 0);

            if (_direction.sqrMagnitude != 0)
                _direction.Normalize();
        }
    }
}
