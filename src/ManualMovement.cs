/*
 * Moves the object directly from player 0's horizontal and vertical axes at a fixed speed. It
 * attaches the last active joystick to that player at start, and again whenever the player has
 * none. It also sets a 60 fps target.
 */
using Rewired;
using UnityEngine;

public class ManualMovement : MonoBehaviour
{
    public float _speed = 50.0f;

    void Start()
    {
        var player = ReInput.players.GetPlayer(0);
		player.controllers.AddController(ReInput.controllers.GetLastActiveController(ControllerType.Joystick), true);
        Application.targetFrameRate = 60;
        QualitySettings.maxQueuedFrames = 2;
    }

    void Update()
    {
        var player = ReInput.players.GetPlayer(0);
        if(player.controllers.joystickCount == 0)
        {
		    player.controllers.AddController(ReInput.controllers.GetLastActiveController(ControllerType.Joystick), true);
        }

        Vector2 direction;
        direction.x = ReInput.players.GetPlayer(0).GetAxisRaw("Horizontal");
        direction.y = ReInput.players.GetPlayer(0).GetAxisRaw("Vertical");
        // Normalizing gives diagonals the same speed as straight moves. It also pushes any small
        // nonzero stick deflection up to full speed.
        direction.Normalize();

        transform.position += (Vector3)direction * Time.deltaTime * _speed;
    }
}
