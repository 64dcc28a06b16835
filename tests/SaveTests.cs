using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// Engine test that also starts the game's own static singletons afresh (they outlive EngineLoop.Reset)
/// and keeps the game's log lines.
public abstract class FreshGameTest : EngineTest
{
	protected readonly List<string> Log = new List<string>();

	protected FreshGameTest()
	{
		SetStatic(typeof(SaveManager), "_instance", null);
		SetStatic(typeof(PlatformManager), "s_EverInialized", false);
		GameUtil._playerInput = null;
		GameUtil.CurrencyManager = null;
		GameUtil.GameMap = null;
		GameUtil.audioMusic = null;
		EngineLoop.SceneBuilder = null;
		Application.logMessageReceived += (text, stack, type) => Log.Add(type == LogType.Log ? text : type + ": " + text + (type == LogType.Exception ? "\n" + stack : ""));
	}

	public override void Dispose()
	{
		EngineLoop.SceneBuilder = null;
		base.Dispose();
	}

	protected static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
	}

	protected static SaveManager Saves { get { return SaveManager.GetInstance(); } }

	protected static GameObject Inactive(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		return go;
	}
}

public class SaveTests : FreshGameTest
{
	[Fact]
	public void Placeholder() { }
}
