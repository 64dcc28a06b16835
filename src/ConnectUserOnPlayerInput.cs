/*
 * Waits for a button press on the keyboard, mouse or any joystick. It then gives player 0 the
 * joystick that was pressed together with the keyboard and mouse, and lets Rewired assign the
 * remaining joysticks. It enables _enableWhenDone at once when a platform user and the save game
 * are both ready; otherwise it asks the platform to connect a user and waits for both the
 * user-state and save-loaded events. While the component is enabled, the current save game carries
 * DISABLE_ACHIEVEMENTS. _isSubscribed keeps the event handlers from being added twice and is
 * cleared once both conditions are met.
 */
using Rewired;
using UnityEngine;

public class ConnectUserOnPlayerInput : MonoBehaviour
{
	public GameObject _enableWhenDone;

	private bool _userConnected;

	private bool _saveGameReady;

	private bool _isSubscribed;

	private void OnEnable()
	{
		// Readiness is reset on every enable, so results from an earlier activation are not
		// reused.
		_userConnected = false;
		_saveGameReady = false;
		if (!_isSubscribed)
		{
			PlatformManager.Instance.UserStateChanged += UserStateChanged;
			SaveManager.GetInstance().SaveGameLoadingComplete += SaveGameLoaded;
			_isSubscribed = true;
		}
		SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.DISABLE_ACHIEVEMENTS, true);
	}

	private void OnDisable()
	{
		_userConnected = false;
		_saveGameReady = false;
		if (_isSubscribed)
		{
			PlatformManager.Instance.UserStateChanged -= UserStateChanged;
			SaveManager.GetInstance().SaveGameLoadingComplete -= SaveGameLoaded;
			_isSubscribed = false;
		}
		SaveManager.GetInstance().currentSaveGame.RemoveFlag(GameFlag.DISABLE_ACHIEVEMENTS, true);
	}

	private void UserStateChanged()
	{
		Debug.Log("User state changed.");
		// _userConnected is only ever set here, never cleared, so a later state change that loses
		// the user does not undo it.
		if (PlatformManager.Instance.HasActiveUser())
		{
			Debug.Log("An user is connected.");
			_userConnected = true;
		}
		if (_userConnected && _saveGameReady)
		{
			Debug.Log("Both user is connected and save game is ready.");
			_enableWhenDone.SetActive(true);
			if (_isSubscribed)
			{
				PlatformManager.Instance.UserStateChanged -= UserStateChanged;
				SaveManager.GetInstance().SaveGameLoadingComplete -= SaveGameLoaded;
				_isSubscribed = false;
			}
		}
	}

	private void SaveGameLoaded()
	{
		Debug.Log("Save game loaded callback for ConnectOnPlayerInput.");
		if (SaveManager.GetInstance().isSaveGameReady)
		{
			Debug.Log("Save game is ready.");
			_saveGameReady = true;
		}
		if (_userConnected && _saveGameReady)
		{
			Debug.Log("Both user is connected and save game is ready.");
			_enableWhenDone.SetActive(true);
			if (_isSubscribed)
			{
				PlatformManager.Instance.UserStateChanged -= UserStateChanged;
				SaveManager.GetInstance().SaveGameLoadingComplete -= SaveGameLoaded;
				_isSubscribed = false;
			}
		}
	}

	private void LateUpdate()
	{
		bool flag = false;
		Joystick joystick = null;
		// The mouse is polled only when the keyboard is disabled; joysticks are polled only when
		// neither reported a press, and the first joystick found is kept.
		if (ReInput.controllers.Keyboard.enabled)
		{
			flag = ReInput.controllers.Keyboard.GetAnyButtonDown();
		}
		else if (ReInput.controllers.Mouse.enabled)
		{
			flag = ReInput.controllers.Mouse.GetAnyButtonDown();
		}
		if (!flag)
		{
			foreach (Joystick joystick2 in ReInput.controllers.Joysticks)
			{
				if (joystick2.GetAnyButtonDown())
				{
					flag = true;
					joystick = joystick2;
					break;
				}
			}
		}
		if (!flag)
		{
			return;
		}
		// Every joystick is taken away from all players first, so that player 0 receives the
		// pressing joystick before AutoAssignJoysticks hands out the rest.
		foreach (Joystick joystick3 in ReInput.controllers.Joysticks)
		{
			ReInput.controllers.RemoveJoystickFromAllPlayers(joystick3, true);
		}
		ReInput.players.GetPlayer(0).controllers.AddController(joystick, true);
		ReInput.players.GetPlayer(0).controllers.AddController(ControllerType.Keyboard, 0, true);
		ReInput.players.GetPlayer(0).controllers.AddController(ControllerType.Mouse, 0, true);
		ReInput.controllers.AutoAssignJoysticks();
		if (PlatformManager.Instance.HasActiveUser() && SaveManager.GetInstance().isSaveGameReady)
		{
			_enableWhenDone.SetActive(true);
		}
		else
		{
			PlatformManager.Instance.TryConnectUser();
		}
	}
}
