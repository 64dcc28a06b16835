using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class InputTests : EngineTest
{
	static Keyboard Keys { get { return ReInput.controllers.Keyboard; } }
	static PlayerInput Input { get { return GameUtil.Input; } }

	public InputTests()
	{
		MenuScene.ResetGameStatics();
	}

	public override void Dispose()
	{
		string[] thrown = MenuScene.Exceptions.ToArray();
		base.Dispose();
		MenuScene.ResetGameStatics();
		Assert.True(thrown.Length == 0, string.Join("\n", thrown));
	}

	static int[] CountPlayerInput()
	{
		GameObject go = MenuScene.New("Prompt");
		EventOnPlayerInput prompt = go.AddComponent<EventOnPlayerInput>();
		prompt._onPlayerInput = new UnityEvent();
		int[] fired = { 0 };
		prompt._onPlayerInput.AddListener(() => fired[0]++);
		MenuScene.Active(go);
		return fired;
	}

	[Fact]
	public void KeyBoundInThePlayersMapReachesTheGamesInputReaders()
	{
		MenuScene.StartInput();
		int[] fired = CountPlayerInput();
		Run(1);

		Keys.SetKey(KeyCode.Space, true);
		Run(3);
		Assert.Equal(1, fired[0]);
		Assert.True(Input.GetButton("Jump"));
		Keys.SetKey(KeyCode.Space, false);
		Run(1);
		Assert.True(Input.GetButtonUp("Jump"));

		// A key bound to an action the prompt does not listen to.
		Keys.SetKey(KeyCode.E, true);
		Run(2);
		Assert.True(Input.GetButton("ThirdEye"));
		Assert.Equal(1, fired[0]);
	}

	[Fact]
	public void BlockedInputHidesKeysButNotBypassesFakePressesOrTheFakeDirection()
	{
		MenuScene.StartInput();
		Keys.SetKey(KeyCode.J, true);
		Run(1);
		Input.enabled = false;
		Input.enabled = false;
		Input.enabled = true;
		Assert.False(Input.GetButton("Attack"));
		Assert.True(Input.GetButton("Attack", true));
		Input.enabled = true;
		Input.enabled = true;
		Assert.True(Input.GetButton("Attack"));
		Input.enabled = false;
		Assert.False(Input.enabled);
		Input.enabled = true;

		Input.SetInGameControlsDisable(true);
		Assert.False(Input.GetButton("Attack", true));
		Assert.True(Input.GetButton("Attack", false, true));
		Input.SetInGameControlsDisable(false);
		Input.SetOutOfFocusDisable(true);
		Assert.False(Input.GetButton("Attack", true, true));
		Input.AddFakeButtonDown("Dodge");
		Assert.True(Input.GetButtonDown("Dodge"));
		Input.RemoveFakeButtonDown("Dodge");
		Assert.False(Input.GetButtonDown("Dodge"));
		Input.SetOutOfFocusDisable(false);

		// Small stick pushes are dropped and the rest is normalised; the fake direction only
		// stands in while real input is blocked.
		Joystick pad = ReInput.controllers.AddJoystick("Gamepad");
		ReInput.players.GetPlayer(0).controllers.AddController(pad, true);
		pad.SetAxis(0, 0.15f);
		pad.SetAxis(1, 0.5f);
		Run(1);
		Assert.Equal(Vector2.up, Input.GetInputDirection());
		pad.SetAxis(1, 0f);
		Keys.SetKey(KeyCode.W, true);
		Keys.SetKey(KeyCode.D, true);
		Run(1);
		Vector2 diagonal = Input.GetInputDirection();
		Assert.Equal(0.7071f, diagonal.x, 3);
		Assert.Equal(0.7071f, diagonal.y, 3);
		Input.SetFakeDirection(Vector2.left);
		Assert.Equal(diagonal, Input.GetInputDirection());
		Input.enabled = false;
		Assert.Equal(Vector2.left, Input.GetInputDirection());
	}

	[Fact]
	public void FakeInputSequencePressesHoldsReleasesAndGivesControlBack()
	{
		MenuScene.StartInput();
		int[] fired = CountPlayerInput();
		GameObject go = MenuScene.New("Walk In");
		FakePlayerInputSequence sequence = go.AddComponent<FakePlayerInputSequence>();
		sequence._buttonInput = "Jump";
		sequence._directionInput = Vector2.right;
		sequence._time = 0.1f;
		Assert.True(Input.enabled);
		bool completed = false;
		sequence.SequenceCompleted += s => completed = true;
		MenuScene.Active(go);
		Run(4);
		Assert.False(Input.enabled);
		Assert.Equal(1, fired[0]);
		Assert.True(Input.GetButton("Jump"));
		Assert.False(Input.GetButtonDown("Jump"));
		Assert.Equal(Vector2.right, Input.GetInputDirection());

		Run(15);
		Assert.True(completed);
		Assert.False(Input.GetButton("Jump"));
		Assert.Equal(Vector2.zero, Input.GetInputDirection());
		go.SetActive(false);
		Assert.True(Input.enabled);
		Assert.False(Input.GetButtonUp("Jump"));
	}

	static ChangeKeyboardBindingMenuAction Binding(MenuRig rig, string action)
	{
		GameObject entry = MenuRig.Entry(action, rig.Canvas.transform);
		entry.tag = "RebindingButton";
		entry.SetActive(false);
		ChangeKeyboardBindingMenuAction binding = entry.AddComponent<ChangeKeyboardBindingMenuAction>();
		binding._controllerType = ControllerType.Keyboard;
		binding._inputType = action;
		entry.SetActive(true);
		return binding;
	}

	static MenuRig RebindingMenu()
	{
		MenuRig rig = new MenuRig();
		MenuScene.Active(MenuScene.New("Glyphs")).AddComponent<ControllerGlyphs>();
		return rig;
	}

	/// Selects the binding entry, submits it with Enter, waits for polling, presses key.
	static void Rebind(MenuRig rig, ChangeKeyboardBindingMenuAction binding, KeyCode key)
	{
		rig.Events.SetSelectedGameObject(binding.gameObject);
		MenuScene.Press(KeyCode.Return);
		EngineLoop.RunFrames(12);
		Assert.False(rig.Events.enabled);
		MenuScene.Press(key);
		EngineLoop.RunFrames(12);
		Assert.True(rig.Events.enabled);
		Assert.Same(binding.gameObject, rig.Events.currentSelectedGameObject);
	}

	static bool Pressing(KeyCode key, string action)
	{
		Keys.SetKey(key, true);
		EngineLoop.RunFrames(1);
		bool down = Input.GetButton(action);
		Keys.SetKey(key, false);
		EngineLoop.RunFrames(1);
		return down;
	}

	[Fact]
	public void RebindingAKeyToAnotherActionsKeySwapsTheirKeys()
	{
		MenuRig rig = RebindingMenu();
		ChangeKeyboardBindingMenuAction jump = Binding(rig, "Jump");
		ChangeKeyboardBindingMenuAction attack = Binding(rig, "Attack");
		rig.Pause.PauseGame();
		Run(30);
		Assert.Equal("Space", MenuRig.Label(jump.gameObject));

		Rebind(rig, jump, KeyCode.J);
		Assert.Equal("J", MenuRig.Label(jump.gameObject));
		Assert.Equal("Space", MenuRig.Label(attack.gameObject));
		rig.Pause.ResumeGame();
		Run(10);
		Assert.True(Pressing(KeyCode.J, "Jump"));
		Assert.False(Pressing(KeyCode.J, "Attack"));
		Assert.True(Pressing(KeyCode.Space, "Attack"));
	}

	[Fact]
	public void RebindingLeavesMenuKeysAndDropsTheMouseAndRestoreBringsTheDefaultsBack()
	{
		MenuRig rig = RebindingMenu();
		ChangeKeyboardBindingMenuAction jump = Binding(rig, "Jump");
		ChangeKeyboardBindingMenuAction attack = Binding(rig, "Attack");
		GameObject restore = MenuRig.Entry("Restore", rig.Canvas.transform);
		restore.SetActive(false);
		RestoreKeybindingMenuAction restoreAction = restore.AddComponent<RestoreKeybindingMenuAction>();
		restoreAction._controllerType = ControllerType.Keyboard;
		restoreAction._bindingButtonHolder = rig.Canvas;
		restore.SetActive(true);
		rig.Pause.PauseGame();
		Run(30);

		// Escape ends the polling and keeps the binding.
		Rebind(rig, jump, KeyCode.Escape);
		Assert.Equal("Space", MenuRig.Label(jump.gameObject));
		// A gameplay action put on a menu key takes it without taking the menu's.
		Rebind(rig, jump, KeyCode.Return);
		// A free key replaces the mouse binding of the action too.
		Rebind(rig, attack, KeyCode.Z);
		rig.Pause.ResumeGame();
		Run(10);
		Assert.True(Pressing(KeyCode.Return, "Jump"));
		Assert.True(Pressing(KeyCode.Return, "ActionMenu"));
		Assert.False(Pressing(KeyCode.Space, "Jump"));
		Assert.True(Pressing(KeyCode.Z, "Attack"));
		ReInput.controllers.Mouse.SetButton(3, true);
		Run(1);
		Assert.False(Input.GetButton("Attack"));
		ReInput.controllers.Mouse.SetButton(3, false);

		SaveManager.GetInstance().saveOptions.keyboardXML = "<saved/>";
		SaveManager.GetInstance().saveOptions.mouseXML = "<saved/>";
		rig.Pause.PauseGame();
		rig.Events.SetSelectedGameObject(restore);
		MenuScene.Press(KeyCode.Return);
		Assert.Equal("Space", MenuRig.Label(jump.gameObject));
		Assert.Equal("J", MenuRig.Label(attack.gameObject));
		Assert.Equal(string.Empty, SaveManager.GetInstance().saveOptions.keyboardXML);
		Assert.Equal(string.Empty, SaveManager.GetInstance().saveOptions.mouseXML);
		rig.Pause.ResumeGame();
		Run(10);
		Assert.True(Pressing(KeyCode.Space, "Jump"));
		ReInput.controllers.Mouse.SetButton(3, true);
		Run(1);
		Assert.True(Input.GetButton("Attack"));
	}

	static void StartControllersManager()
	{
		MenuScene.StartInput();
		MenuScene.Active(MenuScene.New("Controllers")).AddComponent<ControllersManager>();
		EngineLoop.RunFrames(1);
	}

	static Joystick ConnectAndUse(string model)
	{
		Joystick pad = ReInput.controllers.AddJoystick(model);
		pad.SetButton(6, true);
		EngineLoop.RunFrames(2);
		pad.SetButton(6, false);
		EngineLoop.RunFrames(1);
		return pad;
	}

	static Player Holder(Joystick pad) { return ReInput.players.Players.FirstOrDefault(p => p.controllers.Joysticks.Contains(pad)); }

	[Fact]
	public void PadsGoToFreePlayersOnFirstUseAndReturnToTheirSavedPlayer()
	{
		StartControllersManager();
		Player main = ReInput.players.GetPlayer(0);
		Assert.True(main.controllers.hasKeyboard && main.controllers.hasMouse);

		// The keyboard player takes the first pad, a later one goes to a player with nothing; a
		// pad left idle is not handed out.
		Joystick first = ConnectAndUse("Gamepad");
		Joystick idle = ReInput.controllers.AddJoystick("Idle Pad");
		Run(2);
		Joystick second = ConnectAndUse("Other Pad");
		Assert.Equal(0, Holder(first).id);
		Assert.Equal(1, Holder(second).id);
		Assert.Null(Holder(idle));
		var saved = SaveManager.GetInstance().saveOptions._playersControllersBinding;
		Assert.Equal(ReInput.players.playerCount, saved.Count);
		Assert.Equal(second.hardwareTypeGuid, saved.Single(b => b._playerId == 1)._joystick);
		Assert.True(saved.Single(b => b._playerId == 0)._hasKeyboard);

		// Unplugged, the pad leaves its player; back in a new session it returns to that player.
		ReInput.controllers.RemoveJoystick(second);
		Assert.Equal(0, ReInput.players.GetPlayer(1).controllers.joystickCount);
		EngineLoop.Reset();
		StartControllersManager();
		Assert.True(ReInput.players.GetPlayer(0).controllers.hasKeyboard);
		Joystick again = ConnectAndUse("Other Pad");
		Assert.Equal(1, Holder(again).id);
		Joystick other = ConnectAndUse("Gamepad");
		Assert.Equal(0, Holder(other).id);
	}

	[Fact]
	public void PendingAssignationNeedsPlayerOneAtMostOneKeyboardAndEnoughPads()
	{
		StartControllersManager();
		ControllersManager manager = GameUtil.ControllersManager;
		int changes = 0;
		manager.AssignationChanged += () => changes++;
		ReInput.controllers.AddJoystick("Gamepad");
		manager.TemporaryAssignToPlayer(0, ControllersManager.ControllerType.KEYBOARD);
		manager.TemporaryAssignToPlayer(1, ControllersManager.ControllerType.JOYSTICK);
		Assert.True(manager.IsTemporaryAssignationValid());
		Assert.Equal(2, changes);
		manager.TemporaryAssignToPlayer(2, ControllersManager.ControllerType.KEYBOARD_JOYSTICK);
		Assert.False(manager.IsTemporaryAssignationValid());
		manager.TemporaryAssignToPlayer(2, ControllersManager.ControllerType.NONE);
		manager.TemporaryAssignToPlayer(0, ControllersManager.ControllerType.NONE);
		Assert.False(manager.IsTemporaryAssignationValid());
		manager.TemporaryAssignToPlayer(0, ControllersManager.ControllerType.JOYSTICK);
		Assert.False(manager.IsTemporaryAssignationValid());
	}

	[Fact]
	public void AnimationEventRumblesThePlayersPadByItsPlaceOnScreen()
	{
		MenuRig rig = new MenuRig();
		GameObject flash = MenuScene.Active(MenuScene.New("Camera Flash"));
		GameObject cameraObject = MenuScene.New("Main Camera", flash.transform);
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		tk2dCamera camera = cameraObject.AddComponent<tk2dCamera>();
		MenuScene.Active(cameraObject);
		float halfWidth = camera.ScreenExtents.width / 2f;

		GameObject player = MenuScene.New("Player");
		player.tag = "Player";
		player.transform.position = new Vector3(halfWidth / 2f, 0f, 0f);
		player.AddComponent<Rigidbody2D>();
		tk2dSpriteAnimator animator = player.AddComponent<tk2dSpriteAnimator>();
		tk2dSpriteAnimation library = player.AddComponent<tk2dSpriteAnimation>();
		library.clips = new[] { new tk2dSpriteAnimationClip { name = "Land", wrapMode = tk2dSpriteAnimationClip.WrapMode.Once,
			frames = new[] { new tk2dSpriteAnimationFrame { triggerEvent = true, eventInfo = "Landed" } } } };
		animator.Library = library;
		GameObject shakes = MenuScene.New("Shakes", player.transform);
		AnimationScreenShake shake = shakes.AddComponent<AnimationScreenShake>();
		shake._eventName = "Landed";
		shake._intensity = 0.6f;
		GameObject rumble = MenuScene.New("Rumble", player.transform);
		rumble.AddComponent<VibrationManager>()._screenShakeHolder = shakes;
		MenuScene.Active(rumble);
		MenuScene.Active(player);
		Joystick pad = ReInput.controllers.AddJoystick("Gamepad");
		ReInput.players.GetPlayer(0).controllers.AddController(pad, true);
		int events = 0;
		animator.AnimationEventTriggered += (a, c, f, e) => events++;
		Run(1);

		animator.Play("Land");
		Run(5);
		Assert.Equal(0.2f, pad.GetVibration(0), 3);
		Assert.Equal(0.6f, pad.GetVibration(1), 3);

		pad.StopVibration();
		SaveManager.GetInstance().saveOptions.vibrationEnabled = false;
		animator.Play("Land");
		Run(5);
		Assert.Equal(0f, pad.GetVibration(1));
		SaveManager.GetInstance().saveOptions.vibrationEnabled = true;
		ActionDelegateOverride.Invoke(rig.Loader.LeavingLevel);
		animator.Play("Land");
		Run(5);
		Assert.Equal(0f, pad.GetVibration(1));
		ActionDelegateOverride.Invoke(rig.Loader.LevelReady);
		animator.Play("Land");
		Run(1);
		Assert.Equal(0.6f, pad.GetVibration(1), 3);
		Assert.Equal(4, events);
	}
}
