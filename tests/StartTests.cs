/*
 * Starts the program's "Startup" scene, built by Program.BuildScene, and follows the boot sequence
 * frame by frame. The first test checks the state right after waking (platform ready, game paused,
 * player flying, menu navigation off), then checks that the splash is still present at 231 steps
 * and gone by 251, when navigation and the cursor come on. The second test presses Return on the
 * menu and checks that the first level loads with the player at its start and input enabled.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// The program's start (example/Program.cs): its first scene, woken together as a scene load wakes it.
public class StartTests : FreshGameTest
{
	public StartTests()
	{
		// The builder is set before the load so that loading "Startup" builds the program's scene
		// instead of an empty one.
		EngineLoop.SceneBuilder = Program.BuildScene;
		SceneManager.LoadScene("Startup");
	}

	[Fact]
	public void BootHoldsTheMainMenuBehindTheSplashForItsTimeThenHandsItOver()
	{
		Run(1);
		EventSystem events = EventSystem.current;
		SplashScreen splash = Object.FindObjectOfType<SplashScreen>();
		Assert.True(PlatformManager.Initialized);
		Assert.Equal(PlatformManager.PLATFORM_DRM_FREE, PlatformManager.Instance.pcPlatform);
		Assert.True(PauseScreen.GetInstance().isGamePaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(GameUtil.PlayerObject.GetComponent<PhysicsManager>()._isFlying);
		Assert.False(events.sendNavigationEvents);

		// At 231 steps the splash is still up and menu navigation stays off.
		Run(230);
		Assert.True(splash != null);
		Assert.False(events.sendNavigationEvents);

		Run(20);
		Assert.True(splash == null);
		Assert.True(events.sendNavigationEvents);
		Assert.True(GameUtil.Input.GetCursorActive());
		// The menu still holds the game's input; once it hands it back nothing else holds it.
		Assert.False(GameUtil.Input.enabled);
		Object.FindObjectOfType<MainMenuController>().RestorePlayerInput();
		Run(10);
		Assert.True(GameUtil.Input.enabled);
	}

	[Fact]
	public void ReturnOnNewGameLeavesTheMenuForTheFirstLevelWithThePlayerAtItsStart()
	{
		Run(300);
		// Return is held down for five steps, then released, as one press on the new-game entry.
		ReInput.controllers.Keyboard.SetKey(KeyCode.Return, true);
		Run(5);
		ReInput.controllers.Keyboard.SetKey(KeyCode.Return, false);
		Run(300);
		Assert.Equal("Region2_2_Prototype", LevelLoader.GetInstance().CurrentLevel.levelName);
		Assert.True(Object.FindObjectOfType<MainMenuController>() == null);
		Assert.Equal(new Vector3(4f, 1f, 0f), GameUtil.PlayerObject.transform.position);
		Assert.True(GameUtil.Input.enabled);
		AssertNoException();
	}
}
