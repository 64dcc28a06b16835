/*
 * Resets player 0's bindings for one controller kind to the defaults and clears the saved map XML
 * for that kind. It then refreshes the label of each binding button under the holder. The keyboard
 * choice also resets the mouse maps and clears the mouse and system keyboard XML. Any other
 * controller type only triggers the label refresh.
 */
using UnityEngine;
using Rewired;

public class RestoreKeybindingMenuAction : BaseMenuAction
{
    public GameObject _bindingButtonHolder;
    public ControllerType _controllerType;

    public override void Activate()
    {
        var player = ReInput.players.GetPlayer(0);

        if (_controllerType == ControllerType.Keyboard)
        {
            player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
            player.controllers.maps.LoadDefaultMaps(ControllerType.Mouse);
            SaveManager.GetInstance().saveOptions.keyboardXML = string.Empty;
            SaveManager.GetInstance().saveOptions.mouseXML = string.Empty;
            SaveManager.GetInstance().saveOptions.systemKeyboardXML = string.Empty;
        }
        else if (_controllerType == ControllerType.Joystick)
        {
            player.controllers.maps.LoadDefaultMaps(ControllerType.Joystick);
            SaveManager.GetInstance().saveOptions.joystickXML = string.Empty;
        }
        
        // The buttons are looked up at activation, so their labels reflect the maps just loaded;
        // only active children are found.
        var bindingActions = _bindingButtonHolder.GetComponentsInChildren<ChangeKeyboardBindingMenuAction>();
        foreach (var bindingAction in bindingActions)
        {
            bindingAction.UpdateText();
        }
	}
}
