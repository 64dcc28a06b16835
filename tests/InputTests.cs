/*
 * These tests simulate Rewired keyboard, mouse and joystick states, advance the engine a set
 * number of frames with Run or EngineLoop.RunFrames, and then check what PlayerInput, the menus,
 * ControllersManager and the pad vibration report. Keys and Input are static accessors read on
 * every use, so all helpers and tests act on the same global input objects. Input is read only
 * after StartInput, BuildMenus or BuildRebindingMenu has set the scene up. Rebinding tests pause
 * the game before polling for keys and resume it before checking that the new keys reach gameplay
 * actions.
 */
using System;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

public class InputTests : MenuInputTest
{
	static Keyboard Keys { get { return ReInput.controllers.Keyboard; } }
	static PlayerInput Input { get { return GameUtil.Input; } }

	/// <summary>
	/// The count is kept in a one-element array so the listener's increments stay visible to the
	/// caller after this returns. It grows once each time the prompt's UnityEvent fires.
	/// </summary>
	static int[] CountPlayerInput()
	{
		int[] fired = { 0 };
		Add<EventOnPlayerInput>("Prompt", null, p =>
		{
			p._onPlayerInput = new UnityEvent();
			p._onPlayerInput.AddListener(() => fired[0]++);
		});
		return fired;
	}

	/// <summary>
	/// Holds the key for one frame, samples the action while it is held, then releases it and runs
	/// one more frame so the key is up before the next check. Returns only whether the action read
	/// as held.
	/// </summary>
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
	public void KeyBoundInThePlayersMapReachesTheGamesInputReaders()
	{
		StartInput();
		int[] fired = CountPlayerInput();
		Run(1);

		Keys.SetKey(KeyCode.Space, true);
		Run(3);
		// The key stays down for three frames but the prompt fires only once, so it counts
		// presses, not held frames.
		Assert.Equal(1, fired[0]);
		Assert.True(Input.GetButton("Jump"));
		Keys.SetKey(KeyCode.Space, false);
		Run(1);
		// GetButtonUp reads true on the frame after the release.
		Assert.True(Input.GetButtonUp("Jump"));

		// A key bound to an action the prompt does not listen to.
		Keys.SetKey(KeyCode.E, true);
		Run(2);
		Assert.True(Input.GetButton("ThirdEye"));
		// The count stays at 1, so E's action does not reach the prompt.
		Assert.Equal(1, fired[0]);
	}

	[Fact]
	public void BlockedInputHidesKeysButNotBypassesFakePressesOrTheFakeDirection()
	{
		StartInput();
		Keys.SetKey(KeyCode.J, true);
		Run(1);
		// enabled behaves as a counter rather than a flag. After two disables and one enable, keys
		// are still hidden, and Attack reads normally only after the two later enables.
		Input.enabled = false;
		Input.enabled = false;
		Input.enabled = true;
		Assert.False(Input.GetButton("Attack"));
		// The second argument reads the key through the enabled block.
		Assert.True(Input.GetButton("Attack", true));
		Input.enabled = true;
		Input.enabled = true;
		Assert.True(Input.GetButton("Attack"));
		Input.enabled = false;
		Assert.False(Input.enabled);
		Input.enabled = true;

		// The in-game-controls block also hides that read, and only the third argument gets past
		// it. The out-of-focus block below hides reads even with both arguments set, yet fake
		// button downs still register.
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
		// The 0.15 push on axis 0 is dropped as too small, and the 0.5 on axis 1 is normalised,
		// giving exactly Vector2.up.
		pad.SetAxis(0, 0.15f);
		pad.SetAxis(1, 0.5f);
		Run(1);
		Assert.Equal(Vector2.up, Input.GetInputDirection());
		pad.SetAxis(1, 0f);
		Keys.SetKey(KeyCode.W, true);
		Keys.SetKey(KeyCode.D, true);
		Run(1);
		// W and D together give (1, 1), which normalises to about (0.7071, 0.7071).
		Vector2 diagonal = Input.GetInputDirection();
		Assert.Equal(0.7071f, diagonal.x, 3);
		Assert.Equal(0.7071f, diagonal.y, 3);
		Input.SetFakeDirection(Vector2.left);
		// While input is enabled, the fake direction is ignored and the real diagonal is kept.
		Assert.Equal(diagonal, Input.GetInputDirection());
		Input.enabled = false;
		Assert.Equal(Vector2.left, Input.GetInputDirection());
	}

	[Fact]
	public void FakeInputSequencePressesHoldsReleasesAndGivesControlBack()
	{
		StartInput();
		int[] fired = CountPlayerInput();
		Assert.True(Input.enabled);
		bool completed = false;
		// The sequence holds Jump and pushes right with _time 0.1. It blocks the player's input
		// while it plays and reports completion through SequenceCompleted.
		FakePlayerInputSequence sequence = Add<FakePlayerInputSequence>("Walk In", null, s =>
		{
			s._buttonInput = "Jump";
			s._directionInput = Vector2.right;
			s._time = 0.1f;
			s.SequenceCompleted += done => completed = true;
		});
		Run(4);
		Assert.False(Input.enabled);
		Assert.Equal(1, fired[0]);
		Assert.True(Input.GetButton("Jump"));
		// Four frames in, Jump is held but no longer reads as newly down, and the prompt has fired
		// once.
		Assert.False(Input.GetButtonDown("Jump"));
		Assert.Equal(Vector2.right, Input.GetInputDirection());

		Run(15);
		Assert.True(completed);
		Assert.False(Input.GetButton("Jump"));
		Assert.Equal(Vector2.zero, Input.GetInputDirection());
		sequence.gameObject.SetActive(false);
		// Deactivating the sequence gives control back. Its fake press ending does not show as a
		// GetButtonUp.
		Assert.True(Input.enabled);
		Assert.False(Input.GetButtonUp("Jump"));
	}

	ChangeKeyboardBindingMenuAction Binding(string action)
	{
		// The entry is placed under the canvas and tagged RebindingButton, binding the named
		// action on the keyboard.
		var binding = Entry<ChangeKeyboardBindingMenuAction>(action, Canvas.transform, b =>
		{
			b._controllerType = ControllerType.Keyboard;
			b._inputType = action;
		});
		binding.tag = "RebindingButton";
		return binding;
	}

	void BuildRebindingMenu()
	{
		BuildMenus();
		Add<ControllerGlyphs>("Glyphs");
	}

	/// Submits the binding entry with Enter, waits for its polling, then gives the new input.
	void Rebind(ChangeKeyboardBindingMenuAction binding, Action press)
	{
		Select(binding);
		Press(KeyCode.Return);
		// Twelve frames let the entry start polling. While it polls, the event system is off, so
		// the coming key press does not also navigate the menu.
		Run(12);
		Assert.False(Events.enabled);
		press();
		// After the input, polling ends, events come back, and selection returns to the entry.
		Run(12);
		Assert.True(Events.enabled);
		Assert.Same(binding.gameObject, Events.currentSelectedGameObject);
	}

	[Fact]
	public void RebindingAKeyToAnotherActionsKeySwapsTheirKeys()
	{
		BuildRebindingMenu();
		var jump = Binding("Jump");
		var attack = Binding("Attack");
		Pause.PauseGame();
		// Thirty paused frames let the labels fill in from the default map, where Jump is on
		// Space.
		Run(30);
		Assert.Equal("Space", Label(jump).text);

		// J is Attack's default key, so giving it to Jump swaps them and Attack takes Space.
		Rebind(jump, () => Press(KeyCode.J));
		Assert.Equal("J", Label(jump).text);
		Assert.Equal("Space", Label(attack).text);
		Pause.ResumeGame();
		Run(10);
		Assert.True(Pressing(KeyCode.J, "Jump"));
		Assert.False(Pressing(KeyCode.J, "Attack"));
		Assert.True(Pressing(KeyCode.Space, "Attack"));
	}

	[Fact]
	public void RebindingAKeyOntoAnotherActionsMouseButtonGivesThatActionTheKey()
	{
		BuildRebindingMenu();
		var jump = Binding("Jump");
		var attack = Binding("Attack");
		Pause.PauseGame();
		Run(30);
		Action click = () =>
		{
			// Mouse button 5 is held for two frames so the polling sees it.
			ReInput.controllers.Mouse.SetButton(5, true);
			Run(2);
			ReInput.controllers.Mouse.SetButton(5, false);
		};

		// Attack first takes the mouse button and loses J. Jump then taking that same button hands
		// Jump's Space to Attack.
		Rebind(attack, click);
		Rebind(jump, click);
		Assert.Equal("Space", Label(attack).text);
		Pause.ResumeGame();
		Run(10);
		Assert.True(Pressing(KeyCode.Space, "Attack"));
		ReInput.controllers.Mouse.SetButton(5, true);
		Run(1);
		Assert.True(Input.GetButton("Jump"));
		Assert.False(Input.GetButton("Attack"));
	}

	[Fact]
	public void RebindingKeepsMenuKeysAndMovesKeysToTheMouseAndRestoreBringsDefaultsBack()
	{
		BuildRebindingMenu();
		var jump = Binding("Jump");
		var attack = Binding("Attack");
		var restore = Entry<RestoreKeybindingMenuAction>("Restore", Canvas.transform, r =>
		{
			r._controllerType = ControllerType.Keyboard;
			r._bindingButtonHolder = Canvas;
		});
		Pause.PauseGame();
		Run(30);

		// Escape ends the polling and keeps the binding.
		Rebind(jump, () => Press(KeyCode.Escape));
		Assert.Equal("Space", Label(jump).text);
		// A gameplay action put on a menu key takes it without taking the menu's.
		Rebind(jump, () => Press(KeyCode.Return));
		// A mouse button replaces the action's key.
		Rebind(attack, () =>
		{
			ReInput.controllers.Mouse.SetButton(5, true);
			Run(2);
			ReInput.controllers.Mouse.SetButton(5, false);
		});
		Pause.ResumeGame();
		Run(10);
		// Return now drives Jump and still drives the menu's ActionMenu.
		Assert.True(Pressing(KeyCode.Return, "Jump"));
		Assert.True(Pressing(KeyCode.Return, "ActionMenu"));
		Assert.False(Pressing(KeyCode.Space, "Jump"));
		Assert.False(Pressing(KeyCode.J, "Attack"));
		ReInput.controllers.Mouse.SetButton(5, true);
		Run(1);
		Assert.True(Input.GetButton("Attack"));
		ReInput.controllers.Mouse.SetButton(5, false);

		// The saved maps are given non-empty text so the restore can be seen clearing them.
		Options.keyboardXML = Options.mouseXML = "<saved/>";
		Pause.PauseGame();
		Select(restore);
		Press(KeyCode.Return);
		// The restore applies on submit with no frames run, bringing the labels back to Space and
		// J.
		Assert.Equal("Space", Label(jump).text);
		Assert.Equal("J", Label(attack).text);
		Assert.Equal(string.Empty, Options.keyboardXML);
		Assert.Equal(string.Empty, Options.mouseXML);
		Pause.ResumeGame();
		Run(10);
		Assert.True(Pressing(KeyCode.Space, "Jump"));
		Assert.True(Pressing(KeyCode.J, "Attack"));
	}

	static void StartControllersManager()
	{
		StartInput();
		Add<ControllersManager>("Controllers");
		EngineLoop.RunFrames(1);
	}

	/// <summary>
	/// A pad counts as used only after a button press, so button 6 is held for two frames and then
	/// released.
	/// </summary>
	static Joystick ConnectAndUse(string model)
	{
		Joystick pad = ReInput.controllers.AddJoystick(model);
		pad.SetButton(6, true);
		EngineLoop.RunFrames(2);
		pad.SetButton(6, false);
		EngineLoop.RunFrames(1);
		return pad;
	}

	/// <summary>
	/// Returns null when no player holds the pad.
	/// </summary>
	static Player Holder(Joystick pad) { return ReInput.players.Players.FirstOrDefault(p => p.controllers.Joysticks.Contains(pad)); }

	[Fact]
	public void PadsAreGivenOutOnFirstUseSavedAndReturnToTheirPlayerWhenPluggedBack()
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
		// One saved entry per player records the pad's hardware type GUID and whether the player
		// has the keyboard.
		var saved = Options._playersControllersBinding;
		Assert.Equal(ReInput.players.playerCount, saved.Count);
		Assert.Equal(second.hardwareTypeGuid, saved.Single(b => b._playerId == 1)._joystick);
		Assert.True(saved.Single(b => b._playerId == 0)._hasKeyboard);

		// Unplugged, pads leave their players; plugged back they return to the saved one even
		// where a new pad would go elsewhere.
		ReInput.controllers.RemoveJoystick(first);
		ReInput.controllers.RemoveJoystick(second);
		Assert.Equal(0, ReInput.players.GetPlayer(1).controllers.joystickCount);
		// A pad of the saved model goes back to player 1 rather than to player 0, who holds the
		// keyboard.
		Joystick again = ConnectAndUse("Other Pad");
		Assert.Equal(1, Holder(again).id);
		Assert.Equal(0, main.controllers.joystickCount);
	}

	[Fact]
	public void AssignationMenuCyclesEachPlayersControllersAndChecksTheChoice()
	{
		BuildMenus();
		Add<ControllersManager>("Controllers");
		ReInput.controllers.AddJoystick("Gamepad");
		var players = Enumerable.Range(0, 2).Select(id => Entry<ChangeControllerAssignationMenuAction>("Player " + id, Canvas.transform, a =>
		{
			a._playerId = id;
			a._buttonImage = Show(Obj("Icon", a.transform)).AddComponent<UnityEngine.UI.Image>();
		})).ToArray();
		Pause.PauseGame();
		Run(2);
		ControllersManager manager = GameUtil.ControllersManager;
		// The returned array reflects later menu changes, so the checks below read it again
		// without fetching it anew.
		var pending = manager.GetCurrentAssignation();
		Assert.Equal(ControllersManager.ControllerType.KEYBOARD, pending[0]);
		Assert.Equal(ControllersManager.ControllerType.NONE, pending[1]);
		Assert.True(manager.IsTemporaryAssignationValid());

		// Player 2 goes round keyboard, pad, none (never both); two keyboards are refused.
		Select(players[1]);
		// Submit moves player 2 from none to keyboard. Moving right then steps keyboard to
		// joystick to none, and left steps back.
		Events.SendSubmit();
		Assert.Equal(ControllersManager.ControllerType.KEYBOARD, pending[1]);
		Assert.False(manager.IsTemporaryAssignationValid());
		Events.SendMove(MoveDirection.Right);
		Assert.True(manager.IsTemporaryAssignationValid());
		Events.SendMove(MoveDirection.Right);
		Assert.Equal(ControllersManager.ControllerType.NONE, pending[1]);
		Events.SendMove(MoveDirection.Left);
		Assert.Equal(ControllersManager.ControllerType.JOYSTICK, pending[1]);

		// Player 1 with nothing, or with more pads wanted than are plugged in, is refused.
		Select(players[0]);
		// From keyboard, left gives none and a second left gives keyboard plus joystick. The
		// latter is refused because player 2 already holds the only pad.
		Events.SendMove(MoveDirection.Left);
		Assert.Equal(ControllersManager.ControllerType.NONE, pending[0]);
		Assert.False(manager.IsTemporaryAssignationValid());
		Events.SendMove(MoveDirection.Left);
		Assert.Equal(ControllersManager.ControllerType.KEYBOARD_JOYSTICK, pending[0]);
		Assert.False(manager.IsTemporaryAssignationValid());
	}

	[Fact]
	public void AnimationEventRumblesThePlayersPadByItsPlaceOnScreen()
	{
		BuildMenus();
		tk2dCamera camera = Add<tk2dCamera>("Main Camera", Show(Obj("Camera Flash")).transform, c =>
		{
			c.tag = "MainCamera";
			c.gameObject.AddComponent<Camera>();
		});
		GameObject player = Obj("Player");
		player.tag = "Player";
		// The player stands a quarter of the screen width right of the origin, which sets how the
		// shake is split between the motors.
		player.transform.position = new Vector3(camera.ScreenExtents.width / 4f, 0f, 0f);
		player.AddComponent<Rigidbody2D>();
		tk2dSpriteAnimator animator = player.AddComponent<tk2dSpriteAnimator>();
		animator.Library = player.AddComponent<tk2dSpriteAnimation>();
		animator.Library.clips = new[] { new tk2dSpriteAnimationClip { name = "Land", wrapMode = tk2dSpriteAnimationClip.WrapMode.Once,
			frames = new[] { new tk2dSpriteAnimationFrame { triggerEvent = true, eventInfo = "Landed" } } } };
		GameObject shakes = Obj("Shakes", player.transform);
		AnimationScreenShake shake = shakes.AddComponent<AnimationScreenShake>();
		shake._eventName = "Landed";
		shake._intensity = 0.6f;
		Show(Obj("Rumble", player.transform)).AddComponent<VibrationManager>()._screenShakeHolder = shakes;
		Show(player);
		Joystick pad = ReInput.controllers.AddJoystick("Gamepad");
		ReInput.players.GetPlayer(0).controllers.AddController(pad, true);
		int events = 0;
		animator.AnimationEventTriggered += (a, c, f, e) => events++;
		Run(1);

		// Right of the centre by a quarter screen: the right motor full, the left one a third.
		animator.Play("Land");
		Run(5);
		// Intensity 0.6 goes fully to motor 1 on the right, and motor 0 gets a third of it, 0.2.
		Assert.Equal(0.2f, pad.GetVibration(0), 3);
		Assert.Equal(0.6f, pad.GetVibration(1), 3);

		// Not with the option off, nor while a level is being left.
		pad.StopVibration();
		Options.vibrationEnabled = false;
		animator.Play("Land");
		Run(5);
		Assert.Equal(0f, pad.GetVibration(1));
		Options.vibrationEnabled = true;
		// Leaving a level mutes the rumble until LevelReady is invoked.
		ActionDelegateOverride.Invoke(Loader.LeavingLevel);
		animator.Play("Land");
		Run(5);
		Assert.Equal(0f, pad.GetVibration(1));
		ActionDelegateOverride.Invoke(Loader.LevelReady);
		animator.Play("Land");
		Run(1);
		Assert.Equal(0.6f, pad.GetVibration(1), 3);
		// All four plays raise the animation event, even those that gave no rumble.
		Assert.Equal(4, events);
	}

	[Fact]
	public void TapReadInFixedUpdateOnAFrameWithNoFixedStepStartsOneAttack()
	{
		CharacterScene.Character p = CharacterScene.Make("Player", Vector2.zero, true, CharacterScene.Clip("Slash_E", 6, 12, false));
		PlayerAttackBehaviour attack = p.Add<PlayerAttackBehaviour>(30, "Slash");
		int started = 0;
		p.manager.BehaviourChanged += b => { if (b == attack) started++; };
		StartInput();
		p.root.SetActive(true);
		Run(6);

		// Frame 7 (at 7/60 s) runs no fixed step; the next fixed step comes with frame 8.
		Keys.SetKey(KeyCode.J, true);
		// The key is down only during frame 7, which runs no fixed step. The tap must still be
		// kept for frame 8's FixedUpdate.
		Run(1);
		Keys.SetKey(KeyCode.J, false);
		Run(1);
		Assert.Same(attack, p.Running);
		Run(60);
		// Sixty further frames still show one start, so the single tap is not read twice.
		Assert.Equal(1, started);
	}
}
