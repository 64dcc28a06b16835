using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : EngineTest
{
	[Fact]
	public void LoadLevelAsyncLoadsTheSceneAndEnablesItsObjectsWhenDone()
	{
		GameObject hidden = new GameObject("ShownWhenLoaded");
		hidden.SetActive(false);
		GameObject loader = new GameObject("Loader");
		loader.SetActive(false);
		LoadLevelAsync load = loader.AddComponent<LoadLevelAsync>();
		load._levelToLoad = "Level1";
		load._enableWhenDone = new[] { hidden };
		loader.SetActive(true);

		Run(1);
		Assert.False(hidden.activeSelf);
		Run(30);
		Assert.True(SceneManager.GetSceneByName("Level1").isLoaded);
		Assert.True(hidden.activeSelf);
	}
}
