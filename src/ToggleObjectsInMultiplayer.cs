/*
 * Shows a set of objects only when more than one Rewired player has a keyboard or at least one
 * joystick. OnEnable applies the state at once. Unless _onlyToggleOnce is set, it also subscribes
 * to controller connect and disconnect events, each of which recounts and reapplies the state.
 * OnDisable removes those handlers.
 */
using UnityEngine;
using Rewired;

public class ToggleObjectsInMultiplayer : MonoBehaviour {
    public GameObject[] _gameObjects;
    /// <summary>
    /// Also decides the subscription on both enable and disable, so it should stay the same while
    /// the component is enabled.
    /// </summary>
    public bool _onlyToggleOnce;

    void OnEnable()
    {
        // With zero or one player holding a controller, the objects are deactivated.
        ToggleObjects(CountAssignedControllers() > 1);
        if (!_onlyToggleOnce)
        {
            ReInput.ControllerConnectedEvent += ControllerConnectedEvent;
            ReInput.ControllerDisconnectedEvent += ControllerDisconnectedEvent;
        }
    }

    private void ControllerDisconnectedEvent(ControllerStatusChangedEventArgs obj)
    {
        ToggleObjects(CountAssignedControllers() > 1);
    }

    void ControllerConnectedEvent(ControllerStatusChangedEventArgs obj)
    {
        ToggleObjects(CountAssignedControllers() > 1);
    }

    void OnDisable()
    {
        if (!_onlyToggleOnce)
        {
            ReInput.ControllerConnectedEvent -= ControllerConnectedEvent;
            ReInput.ControllerDisconnectedEvent -= ControllerDisconnectedEvent;
        }
    }

    void NumberPlayerChanged(int nbPlayer)
    {
        ToggleObjects(nbPlayer > 0);
    }

    void ToggleObjects(bool enabled)
    {
        foreach (GameObject go in _gameObjects)
        {
            if(go != null)
            {
                go.SetActive(enabled);
            }
        }
    }

    int CountAssignedControllers()
    {
        int count = 0;
        // A player with both a keyboard and joysticks still counts only once.
        foreach (Player player in ReInput.players.Players)
        {
            if (player.controllers.hasKeyboard || player.controllers.joystickCount > 0)
            {
                count++;
            }
        }

        return count;
    }
}
