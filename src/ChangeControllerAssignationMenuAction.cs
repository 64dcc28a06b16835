/*
 * A menu option that shows and cycles one player's controller type. OnEnable picks the starting
 * type from what Rewired reports the player has. Each change calls TemporaryAssignToPlayer and
 * shows the matching icon. The int index is cast to ControllersManager.ControllerType, which keys
 * both the assignment and _controllerIcons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeControllerAssignationMenuAction : BaseMenuAction
{
	public int _playerId;
	public Image _buttonImage;

	private int _imageIndex;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	private void OnEnable()
	{
		bool hasKeyboard = Rewired.ReInput.players.GetPlayer(_playerId).controllers.hasKeyboard;
		bool hasGamepad = Rewired.ReInput.players.GetPlayer(_playerId).controllers.joystickCount > 0;
		// Keyboard plus gamepad gives 2, keyboard alone 0, gamepad alone 1, and neither 3.
		if (hasKeyboard && hasGamepad)
		{
			_imageIndex = 2;
		}
		else if (hasKeyboard)
		{
			_imageIndex = 0;
		}
		else if (hasGamepad)
		{
			_imageIndex = 1;
		}
		else
		{
			_imageIndex = 3;
		}
		GameUtil.ControllersManager.TemporaryAssignToPlayer(_playerId, (ControllersManager.ControllerType)_imageIndex);
		UpdateImage();
	}

	public override void Activate()
	{
		CycleRight();
	}

	public override void CycleRight()
	{
		_imageIndex++;
		// Players other than id 0 skip index 2, so for them cycling right from 1 lands on 3.
		if (_playerId > 0 && _imageIndex == 2)
		{
			_imageIndex++;
		}
		// Index 3 wraps to 0.
		if (_imageIndex >= 4)
		{
			_imageIndex = 0;
		}
		UpdateImage();
		GameUtil.ControllersManager.TemporaryAssignToPlayer(_playerId, (ControllersManager.ControllerType)_imageIndex);
		base.CycleRight();
	}

	public override void CycleLeft()
	{
		SaveOptions saveOptions = SaveManager.GetInstance().saveOptions;

		_imageIndex--;
		// Index 0 wraps to 3.
		if (_imageIndex < 0)
		{
			_imageIndex = 3;
		}
		// Stepping left from 3 for a player above 0 passes over 2 to 1.
		if (_playerId > 0 && _imageIndex == 2)
		{
			_imageIndex--;
		}
		UpdateImage();
		GameUtil.ControllersManager.TemporaryAssignToPlayer(_playerId, (ControllersManager.ControllerType)_imageIndex);
		base.CycleLeft();
	}

	private void UpdateImage()
	{
		_buttonImage.sprite = GameUtil.ControllersManager._controllerIcons[(ControllersManager.ControllerType)_imageIndex];
		_buttonImage.enabled = true;
	}
}
