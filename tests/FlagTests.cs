/*
 * Exercises flag-driven parts (FlagEnable, FlagCounter, TempFlagWhenEnabled, RemoveFlag and the
 * toggle and switch parts) against a fresh save. Each test builds parts through Part with a lambda
 * that sets their fields, changes flags or objects, and asserts which objects became active. Game
 * reads the current save on each use.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class FlagTests : FreshGameTest
{
	/// <summary>
	/// Being a getter, it reads Saves.currentSaveGame afresh each time.
	/// </summary>
	static SaveGame Game { get { return Saves.currentSaveGame; } }

	[Fact]
	public void AZoneHoldsItsTemporaryFlagWhileEnabledAndTheDoorsFollowTheFlags()
	{
		// Door starts active and OpenDoor inactive; while TEMP_DISABLE_UI is absent OpenDoor
		// shows, and when the flag appears the lists apply the other way round.
		GameObject door = new GameObject("Door"), open = Inactive("OpenDoor");
		Part<FlagEnable>(f =>
		{
			f._doCheckOnEachFlagChange = true;
			f._onlyCheckTemporaryFlags = true;
			f._requiredIncomplete.Add(GameFlag.TEMP_DISABLE_UI);
			f._enableObjects.Add(open);
			f._disableObjects.Add(door);
		});
		Assert.True(open.activeSelf);
		// The zone raises its temporary flag while enabled and drops it when disabled, and the
		// FlagEnable follows each change.
		TempFlagWhenEnabled zone = Part<TempFlagWhenEnabled>(t => t._flag = GameFlag.TEMP_DISABLE_UI);
		Assert.True(GameUtil.HasTempFlag(GameFlag.TEMP_DISABLE_UI));
		Assert.False(open.activeSelf);
		Assert.True(door.activeSelf);
		zone.gameObject.SetActive(false);
		Assert.False(GameUtil.HasTempFlag(GameFlag.TEMP_DISABLE_UI));
		Assert.True(open.activeSelf);

		string save = Path.Combine(PersistentPath, "SAVE_GAME.sav");
		// Worked: the flag is added plain and with true; the first RemoveFlag clears only the true
		// one and writes no save, the second clears the plain one and the save file appears.
		Game.AddFlag(GameFlag.R1_SHORTCUT_1);
		Game.AddFlag(GameFlag.R1_SHORTCUT_1, true);
		Part<RemoveFlag>(r => r._flag = GameFlag.R1_SHORTCUT_1);
		Assert.False(Game.HasFlag(GameFlag.R1_SHORTCUT_1, true));
		Assert.True(Game.HasFlag(GameFlag.R1_SHORTCUT_1));
		Assert.False(File.Exists(save));
		Part<RemoveFlag>(r => r._flag = GameFlag.R1_SHORTCUT_1);
		Assert.False(Game.HasFlag(GameFlag.R1_SHORTCUT_1));
		Assert.True(File.Exists(save));
	}

	[Fact]
	public void FlagEnableListensOnlyAsItsOptionsSay()
	{
		GameObject always = Inactive("Always"), whileOn = Inactive("WhileOn"), once = Inactive("Once");
		// Three INTRO_DONE watchers: one checks even while inactive, one checks on changes only
		// while active, one has no per-change check.
		GameObject alwaysWatcher = Part<FlagEnable>(f => { f._doCheckOnEachFlagChange = true; f._checkChangesEvenWhenInactive = true; f._requiredComplete.Add(GameFlag.INTRO_DONE); f._enableObjects.Add(always); }).gameObject;
		GameObject whileOnWatcher = Part<FlagEnable>(f => { f._doCheckOnEachFlagChange = true; f._requiredComplete.Add(GameFlag.INTRO_DONE); f._enableObjects.Add(whileOn); }).gameObject;
		GameObject onceWatcher = Part<FlagEnable>(f => { f._requiredComplete.Add(GameFlag.INTRO_DONE); f._enableObjects.Add(once); }).gameObject;
		alwaysWatcher.SetActive(false);
		whileOnWatcher.SetActive(false);

		Game.AddFlag(GameFlag.INTRO_DONE);
		Assert.True(always.activeSelf);
		Assert.False(whileOn.activeSelf);
		// Reactivated, whileOn does not catch up when an unrelated flag changes; after Clean,
		// re-adding INTRO_DONE reaches it.
		whileOnWatcher.SetActive(true);
		Game.AddFlag(GameFlag.ABILITY_GUN);
		Assert.False(whileOn.activeSelf);
		Game.Clean();
		Assert.False(always.activeSelf);
		Game.AddFlag(GameFlag.INTRO_DONE);
		Assert.True(whileOn.activeSelf);
		// Off at creation, the once watcher is not re-checked by re-enabling, so its object stays
		// off.
		onceWatcher.SetActive(false);
		onceWatcher.SetActive(true);
		Assert.False(once.activeSelf);
	}

	[Fact]
	public void FlagCounterMatchesExactOrMinimumCounts()
	{
		GameObject two = Inactive("Two"), atLeastTwo = Inactive("AtLeastTwo");
		// Worked count of met conditions: first only the shield's absence, 1; INTRO_DONE makes 2,
		// so both apply; ABILITY_GUN makes 3, failing the exact 2 but not the minimum;
		// ABILITY_SHIELD drops it to 2; removing INTRO_DONE leaves 1.
		Part<FlagCounter>(c =>
		{
			c._doCheckOnEachFlagChange = true;
			c._requiredComplete.Add(GameFlag.INTRO_DONE);
			c._requiredComplete.Add(GameFlag.ABILITY_GUN);
			c._requiredIncomplete.Add(GameFlag.ABILITY_SHIELD);
			c._enableCounter.Add(new FlagCounter.CounterObjects { counter = 2, enableObjects = new List<GameObject> { two }, disableObjects = new List<GameObject>() });
			c._enableCounter.Add(new FlagCounter.CounterObjects { counter = 2, counterIsMinimum = true, enableObjects = new List<GameObject> { atLeastTwo }, disableObjects = new List<GameObject>() });
		});
		Assert.False(two.activeSelf);
		Game.AddFlag(GameFlag.INTRO_DONE);
		Assert.True(two.activeSelf);
		Assert.True(atLeastTwo.activeSelf);
		Game.AddFlag(GameFlag.ABILITY_GUN);
		Assert.False(two.activeSelf);
		Assert.True(atLeastTwo.activeSelf);
		Game.AddFlag(GameFlag.ABILITY_SHIELD);
		Assert.True(two.activeSelf);
		Game.RemoveFlag(GameFlag.INTRO_DONE);
		Assert.False(atLeastTwo.activeSelf);
	}

	[Fact]
	public void ATemporaryFlagToldToComeBackOutlivesTheLevelLoad()
	{
		LoaderWorld world = new LoaderWorld();
		world.AddLevel("R0_Prototype", Vector3.zero);
		GameObject zone = new GameObject("Zone");
		// The zone survives the load, so its flag is brought back while TEMP_ENABLE_BIG_MAP is
		// cleared; 120 frames let the load finish.
		Object.DontDestroyOnLoad(zone);
		Part<TempFlagWhenEnabled>(t => { t._flag = GameFlag.TEMP_DISABLE_UI; t._reapplyOnLevelChanged = true; }, zone);
		GameUtil.AddTempFlag(GameFlag.TEMP_ENABLE_BIG_MAP);
		world.Loader.CleanLoadLevel("R0_Prototype");
		Run(120);
		Assert.True(world.Loader.isLevelReady);
		Assert.False(GameUtil.HasTempFlag(GameFlag.TEMP_ENABLE_BIG_MAP));
		Assert.True(GameUtil.HasTempFlag(GameFlag.TEMP_DISABLE_UI));
		AssertNoException();
	}

	[Fact]
	public void ToggleObjectsPartsFlipOrForceTheirObjectsAndCanActOnlyOnce()
	{
		GameObject a = new GameObject("A"), b = Inactive("B"), c = new GameObject("C");
		// Enabling flips A off and B on; with _onlyToggleOnce, re-enabling leaves A off.
		GameObject flip = Part<ToggleObjectsOnEnable>(t => { t._gameObjects = new[] { a, b }; t._onlyToggleOnce = true; }).gameObject;
		Assert.False(a.activeSelf);
		Assert.True(b.activeSelf);
		flip.SetActive(false);
		flip.SetActive(true);
		Assert.False(a.activeSelf);

		Part<ToggleObjectsOnDisable>(t => { t._gameObjects = new[] { c }; t._forceToggleOff = true; }).gameObject.SetActive(false);
		Assert.False(c.activeSelf);
		// The delayed part forces C on after 0.5 s: not at 20 frames (about 0.33 s), but by 40.
		Part<ToggleObjectsOnEnableDelayed>(t => { t._gameObjects = new[] { c }; t._forceToggleOn = true; t._delay = 0.5f; });
		Run(20);
		Assert.False(c.activeSelf);
		Run(20);
		Assert.True(c.activeSelf);
	}

	[Fact]
	public void ToggleOnTriggerEnterFollowsWhatEntersAndNoticesALeaveMissedWhileDisabled()
	{
		GameObject lamp = Inactive("Lamp"), zone = new GameObject("Zone"), body = new GameObject("Body");
		zone.AddComponent<BoxCollider2D>().isTrigger = true;
		Part<ToggleOnTriggerEnter>(t => { t._objects = new[] { lamp }; t._checkIsTouchingOnEnable = true; }, zone);
		body.transform.position = new Vector3(10f, 0f, 0f);
		// Without gravity the body stays where placed; each move waits 3 frames for physics to
		// report the enter or exit.
		Rigidbody2D rb = body.AddComponent<Rigidbody2D>();
		rb.gravityScale = 0f;
		body.AddComponent<BoxCollider2D>();
		Run(3);
		rb.position = Vector2.zero;
		Run(3);
		Assert.True(lamp.activeSelf);
		rb.position = new Vector2(10f, 0f);
		Run(3);
		Assert.False(lamp.activeSelf);

		rb.position = Vector2.zero;
		Run(3);
		// The body leaves while the zone is disabled; on re-enable, _checkIsTouchingOnEnable finds
		// nothing touching and turns the lamp off.
		zone.SetActive(false);
		rb.position = new Vector2(10f, 0f);
		Run(3);
		zone.SetActive(true);
		Assert.False(lamp.activeSelf);
	}

	[Fact]
	public void ObjectsStateAndSwitchTogglesApplyTheirListsAtTheThresholdOrTheirOpposite()
	{
		GameObject s1 = new GameObject("S1"), s2 = Inactive("S2"), on = Inactive("On"), off = new GameObject("Off");
		// Worked: with _counter 2, only S1 active fails, so _setOppositeStateIfFalse applies the
		// lists reversed; after S2 is on, the manual CheckState counts 2 and applies them as
		// given.
		ToggleOnObjectsState state = Part<ToggleOnObjectsState>(t =>
		{
			t._gameObjectsToCheck = new[] { s1, s2 };
			t._counter = 2;
			t._setOppositeStateIfFalse = true;
			t._enableWhenConditionMet = new[] { on };
			t._disableWhenConditionMet = new[] { off };
		});
		Assert.False(on.activeSelf);
		Assert.True(off.activeSelf);
		s2.SetActive(true);
		state.CheckState();
		Assert.True(on.activeSelf);
		Assert.False(off.activeSelf);

		GameObject lit = Inactive("Lit");
		CollisionSwitch lever = Part<CollisionSwitch>(s => s._enableWhenOn = new[] { lit });
		// Enabling flips the lever on, and its _enableWhenOn list switches Lit on.
		Part<ToggleSwitchesOnEnable>(t => t._switches = new BaseSwitch[] { lever });
		Assert.True(lever.isActive);
		Assert.True(lit.activeSelf);
	}
}
