using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// The program's start (example/Program.cs): the first scene's boot objects, woken together as a
/// scene load wakes them.
public class StartTests : EngineTest
{
	[Fact]
	public void BootHoldsTheMainMenuBehindTheSplashForItsTimeThenHandsItOver()
	{
		EventSystem events = null;
		SplashScreen splash = null;
		MainMenuController menu = null;
		GameObject player = null;
		EngineLoop.SceneBuilder = scene =>
		{
			new GameObject("Rewired") { tag = "RewiredInputManager" }.AddComponent<InputManager>();
			new GameObject("GameStartup").AddComponent<GameStartup>();
			new GameObject("PlatformManager").AddComponent<PlatformManager>();
			GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			camera.AddComponent<tk2dCamera>();
			player = new GameObject("Player") { tag = "Player" };
			player.AddComponent<Rigidbody2D>();
			player.AddComponent<PhysicsManager>();
			events = new GameObject("EventSystem").AddComponent<EventSystem>();
			PauseScreen pause = new GameObject("PauseScreen").AddComponent<PauseScreen>();
			pause._inputModule = events.gameObject.AddComponent<RewiredStandaloneInputModule>();
			pause._screen = new GameObject("Screen");
			pause._pauseMenu = new GameObject("PauseMenu");
			pause._screen.SetActive(false);
			pause._pauseMenu.SetActive(false);
			splash = new GameObject("SplashScreen").AddComponent<SplashScreen>();
			splash._eventSystem = events;
			menu = new GameObject("MainMenu").AddComponent<MainMenuController>();
		};
		SceneManager.LoadScene("Startup");

		Run(1);
		Assert.True(PlatformManager.Initialized);
		Assert.Equal(PlatformManager.PLATFORM_DRM_FREE, PlatformManager.Instance.pcPlatform);
		Assert.True(PauseScreen.GetInstance().isGamePaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(player.GetComponent<PhysicsManager>()._isFlying);
		Assert.False(events.sendNavigationEvents);

		Run(230);
		Assert.True(splash != null);
		Assert.False(events.sendNavigationEvents);

		Run(20);
		Assert.True(splash == null);
		Assert.True(events.sendNavigationEvents);
		Assert.True(GameUtil.Input.GetCursorActive());
		// The menu still holds the game's input; once it hands it back nothing else holds it.
		Assert.False(GameUtil.Input.enabled);
		menu.RestorePlayerInput();
		Run(10);
		Assert.True(GameUtil.Input.enabled);
	}
}
