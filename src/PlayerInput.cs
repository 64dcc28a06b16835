/*
 * Wraps Rewired player 0 behind IPlayerInput and gates each real read behind three switches: a
 * nesting disable counter, an in-game-controls flag and an out-of-focus flag. Button queries first
 * check lists of injected fake buttons, which report true even while input is disabled. When
 * gated, direction queries return a stored fake direction and axis queries return zero. Callers
 * can bypass the counter and the in-game flag per call, but not the focus flag.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class PlayerInput : IPlayerInput
{
	private bool _outOfFocusDisable;
	private bool _inGameControlsDisable;
	private bool _cursorActive;
	/// <summary>
	/// Counts outstanding disable requests; input counts as enabled only at zero.
	/// </summary>
	private int _disableCount;
	private Vector2 _fakeDirection;
	/// <summary>
	/// Each fake list holds a name at most once, because the Add methods skip duplicates and Remove
	/// drops the single copy.
	/// </summary>
	private List<string> _fakeButtonInputs = new List<string>();
	private List<string> _fakeButtonDownInputs = new List<string>();
	private List<string> _fakeButtonUpInputs = new List<string>();
	public ActionDelegate<System.Action> ActiveControllerChanged = new ActionDelegate<System.Action>();

	public PlayerInput()
	{
	}

	public bool GetButton(string inputType, bool bypassDisable = false, bool byPassInGameControlsDisable = false)
	{
		this.CheckControllerAssignation();

		if (_fakeButtonInputs.Contains(inputType))
		{
			return true;
		}

		if (this._disableCount == 0 || bypassDisable)
		{
			if (!_inGameControlsDisable || byPassInGameControlsDisable)
			{
				if (!this._outOfFocusDisable)
				{
					return Rewired.ReInput.players.GetPlayer(0).GetButton(inputType);
				}
			}
		}

		return false;
	}

	public bool GetButtonDown(string inputType, bool bypassDisable = false, bool byPassInGameControlsDisable = false)
	{
		this.CheckControllerAssignation();

		if (_fakeButtonDownInputs.Contains(inputType))
		{
			return true;
		}

		if (this._disableCount == 0 || bypassDisable)
		{
			if (!_inGameControlsDisable || byPassInGameControlsDisable)
			{
				if (!this._outOfFocusDisable)
				{
					return Rewired.ReInput.players.GetPlayer(0).GetButtonDown(inputType);
				}
			}
		}

		return false;
	}

	public bool GetButtonUp(string inputType, bool bypassDisable = false, bool byPassInGameControlsDisable = false)
	{
		this.CheckControllerAssignation();

		if (_fakeButtonUpInputs.Contains(inputType))
		{
			return true;
		}

		if (this._disableCount == 0 || bypassDisable)
		{
			if (!_inGameControlsDisable || byPassInGameControlsDisable)
			{
				if (!this._outOfFocusDisable)
				{
					return Rewired.ReInput.players.GetPlayer(0).GetButtonUp(inputType);
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Each raw axis at or below treshold becomes zero, then the vector is normalized, so any
	/// reading past the dead zone has length 1. For example, (0.5, 0.1) gives (1, 0), (0.5, 0.5)
	/// gives about (0.707, 0.707), and zero stays zero.
	/// </summary>
	public Vector2 GetInputDirection(bool bypassDisable = false, float treshold = 0.2f, string horizontalAxis = "Horizontal", string verticalAxis = "Vertical", bool byPassInGameControlsDisable = false)
	{
		this.CheckControllerAssignation();

		if (this._disableCount == 0 || bypassDisable)
		{
			if (!_inGameControlsDisable || byPassInGameControlsDisable)
			{
				if (!this._outOfFocusDisable)
				{
					Vector2 output = new Vector2();
					output.x = Mathf.Abs(Rewired.ReInput.players.GetPlayer(0).GetAxisRaw(horizontalAxis)) > treshold ? Rewired.ReInput.players.GetPlayer(0).GetAxisRaw(horizontalAxis) : 0f;
					output.y = Mathf.Abs(Rewired.ReInput.players.GetPlayer(0).GetAxisRaw(verticalAxis)) > treshold ? Rewired.ReInput.players.GetPlayer(0).GetAxisRaw(verticalAxis) : 0f;
					output.Normalize();
					return output;
				}
			}
		}

		// The fake direction is used only when the real read is gated; it is never added to real
		// input.
		return this._fakeDirection;
	}

	public float GetAxis(string axisName, bool bypassDisable = false, bool byPassInGameControlsDisable = false)
	{
		this.CheckControllerAssignation();

		if (this._disableCount == 0 || bypassDisable)
		{
			if (!_inGameControlsDisable || byPassInGameControlsDisable)
			{
				if (!this._outOfFocusDisable)
				{
					// Unlike GetInputDirection, this applies no dead zone and no normalization.
					return Rewired.ReInput.players.GetPlayer(0).GetAxisRaw(axisName);
				}
			}
		}

		return 0f;
	}

	private void CheckControllerAssignation()
	{
	}

	public void NotifyActiveControllerChanged()
	{
		ActionDelegateOverride.Invoke(ActiveControllerChanged);
	}

	/// <summary>
	/// True when player 0 has at least one joystick assigned.
	/// </summary>
	public bool JoystickAvailable()
	{
		return Rewired.ReInput.players.GetPlayer(0).controllers.joystickCount > 0;
	}

	public void AddFakeButton(string fakeButton)
	{
		if (!_fakeButtonInputs.Contains(fakeButton))
		{
			_fakeButtonInputs.Add(fakeButton);
		}
	}

	public void RemoveFakeButton(string fakeButton)
	{
		if (_fakeButtonInputs.Contains(fakeButton))
		{
			_fakeButtonInputs.Remove(fakeButton);
		}
	}

	public void AddFakeButtonDown(string fakeButtonDown)
	{
		if (!_fakeButtonDownInputs.Contains(fakeButtonDown))
		{
			_fakeButtonDownInputs.Add(fakeButtonDown);
		}
	}

	public void RemoveFakeButtonDown(string fakeButtonDown)
	{
		if (_fakeButtonDownInputs.Contains(fakeButtonDown))
		{
			_fakeButtonDownInputs.Remove(fakeButtonDown);
		}
	}

	public void AddFakeButtonUp(string fakeButtonUp)
	{
		if (!_fakeButtonUpInputs.Contains(fakeButtonUp))
		{
			_fakeButtonUpInputs.Add(fakeButtonUp);
		}
	}

	public void RemoveFakeButtonUp(string fakeButtonUp)
	{
		if (_fakeButtonUpInputs.Contains(fakeButtonUp))
		{
			_fakeButtonUpInputs.Remove(fakeButtonUp);
		}
	}

	public bool enabled
	{
		get
		{
			return GetEnabled();
		}

		set
		{
			SetEnabled(value);
		}
	}

	public bool GetEnabled()
	{
		return _disableCount == 0;
	}

	/// <summary>
	/// Disables nest: after two false calls, input returns only after two true calls. An enable at
	/// zero is clamped back to zero, so surplus enables are not saved up against later disables.
	/// </summary>
	public void SetEnabled(bool value)
	{
		if (value)
		{
			_disableCount--;
		}
		else
		{
			_disableCount++;
		}
		_disableCount = Mathf.Max(0, _disableCount);
	}

	public Vector2 GetFakeDirection()
	{
		return _fakeDirection;
	}

	public void SetFakeDirection(Vector2 value)
	{
		_fakeDirection = value;
	}

	public bool GetCursorActive()
	{
		// Consoles always report the cursor as inactive, whatever value was set.
		if (GameUtil.IsConsole(ConsoleType.CONSOLE_ANY))
		{
			return false;
		}

		return _cursorActive;
	}

	public void SetCursorActive(bool value)
	{
		_cursorActive = value;
	}

	public bool GetOutOfFocusDisable()
	{
		return _outOfFocusDisable;
	}

	public void SetOutOfFocusDisable(bool value)
	{
		_outOfFocusDisable = value;
	}

	public bool GetInGameControlsDisable()
	{
		return _inGameControlsDisable;
	}

	public void SetInGameControlsDisable(bool value)
	{
		_inGameControlsDisable = value;
	}
}
