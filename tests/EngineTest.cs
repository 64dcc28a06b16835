using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts from an empty engine with the game's shipped data folder and a fresh save folder.
public abstract class EngineTest : IDisposable
{
	protected static readonly string DataPath = FindData();
	protected readonly string PersistentPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		EngineLoop.Reset();
		Application.SetPaths(DataPath, PersistentPath);
		// The game's own statics live for the whole process in the game; each test is a new run.
		typeof(PlatformManager).GetField("s_EverInialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(SaveManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		GameUtil._playerInput = null;
		GameUtil.isQuitting = false;
	}

	public virtual void Dispose()
	{
		EngineLoop.SceneBuilder = null;
		EngineLoop.Reset();
		try { Directory.Delete(PersistentPath, true); } catch (IOException) { }
	}

	protected static void Run(int frames) { EngineLoop.RunFrames(frames); }

	/// An inactive object (its components' fields are set before Awake), under parent when given.
	public static GameObject Inactive(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	static string FindData()
	{
		for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
		{
			if (Directory.Exists(Path.Combine(dir, "data", "StreamingAssets"))) return Path.Combine(dir, "data");
		}
		throw new DirectoryNotFoundException("data/");
	}
}
