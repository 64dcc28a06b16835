/*
 * Tests for spawning and events, switches and cooldown objects, each run against a scene the
 * constructor builds: a player, a main camera and a room. Make creates each component on an
 * inactive object, so its Awake and OnEnable only run once its fields are set. Time passes only
 * through EngineTest's Run, so every expected count follows from how many steps have run. Monster
 * prefabs carry a Rigidbody2D so that Live can find their active clones by name, and Kill mimics a
 * pooled death so spawners count a kill and take the object back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// Job 12 (spawning and events) and the switches and cooldown objects of jobs 19/20.
public class SpawnTests : EngineTest
{
	/// <summary>
	/// Kept as a field so a test can shrink the room after construction; every test starts with a
	/// 40 by 30 room.
	/// </summary>
	readonly RoomDefinition room;

	/// <summary>
	/// Builds the objects the spawners and events look up: an input manager, a tagged player, a
	/// main camera and a room definition.
	/// </summary>
	public SpawnTests()
	{
		// The room lookup is throttled on a time kept in the coordinator singleton, which outlives the engine reset.
		typeof(GenerationCoordinator).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		new GameObject("Rewired").AddComponent<Rewired.InputManager>();
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		// Zero gravity keeps the player where it starts while frames run, so "off screen" and "far
		// from the player" stay fixed.
		player.AddComponent<Rigidbody2D>().gravityScale = 0;
		// The camera sits at z = -10 so objects at z = 0 are in front of it, which the viewport
		// check in the horde test relies on.
		Make<tk2dCamera>(c => { c.tag = "MainCamera"; c.gameObject.AddComponent<Camera>(); c.transform.position = new Vector3(0, 0, -10); });
		room = Make<RoomDefinition>(r => { r._roomWidth = 40; r._roomHeight = 30; });
	}

	// Adds T to a new object, sets it up while the object is off, then turns it on (unless under an inactive parent).
	static T Make<T>(Action<T> set, Transform parent = null, bool on = true) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		// With the object off, AddComponent and set run before any Awake or OnEnable, which only
		// fire at the final SetActive.
		go.SetActive(false);
		go.transform.parent = parent;
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(on);
		return c;
	}

	static GameObject Prefab(string name)
	{
		// Clones of this asset are named with the asset name plus Unity's "(Clone)" suffix, so a
		// "Monster" asset gives clones that Live picks up.
		GameObject m = EngineLoop.CreateAsset(name);
		// The Rigidbody2D is what Live searches for; zero gravity keeps spawned positions where
		// the spawner put them.
		m.AddComponent<Rigidbody2D>().gravityScale = 0;
		return m;
	}

	// What DestroyBehaviour does on a pooled death.
	static void Kill(GameObject monster)
	{
		// Only objects that went through a spawner carry a NotifyOnDone; calling Kill on a bare
		// clone fails on a null component.
		NotifyOnDone notify = monster.GetComponent<NotifyOnDone>();
		monster.SetActive(false);
		notify._disableDestroyEvent = true;
		notify.CanBeReused(true);
		// Object.Destroy takes effect at the end of the frame, so the component is gone by the
		// next step.
		Object.Destroy(notify);
	}

	// Monsters on active objects (pooled ones are inactive).
	static List<GameObject> Live()
	{
		// FindObjectsOfType skips inactive objects, so pooled monsters drop out. The "Monster"
		// prefix also leaves out the player and the switch hitters, which carry bodies too.
		return new List<Rigidbody2D>(Object.FindObjectsOfType<Rigidbody2D>()).FindAll(r => r.name.StartsWith("Monster")).ConvertAll(r => r.gameObject);
	}

	static EventManager Manager(GameObject prefab, int preSpawned)
	{
		// Creates the save singleton and a buff manager before the event manager, which stays off
		// so tests can add events under it before its first OnEnable.
		SaveManager.GetInstance();
		new GameObject("Buffs").AddComponent<BuffManager>();
		return Make<EventManager>(m =>
		{
			// preSpawnedMonsters sets how many inactive instances fill the pool before the first
			// wave.
			m._spawnDefine.Add(new MonsterSpawnDefine { spawnPrefab = prefab, preSpawnedMonsters = preSpawned, canSpawnOnScreen = true });
			// A single small event system with equal minimum and maximum times, so a roll happens
			// every 0.5 s.
			m._eventSystems.Add(new EventManager.EventSystem { _type = EventSystemType.EVENT_SMALL, _minTime = 0.5f, _maxTime = 0.5f });
		}, null, false);
	}

	/// <summary>
	/// Zero difficulty increments make the wave exactly size monsters and exactly kills kills,
	/// whatever the difficulty. The duration of 100 keeps it from timing out unless a test
	/// overrides it. Parented under the inactive manager, the event only wakes when the manager
	/// does.
	/// </summary>
	static MonsterSpawnEvent Wave(EventManager mgr, int size, int kills, Action<BaseEvent> completed)
	{
		return Make<MonsterSpawnEvent>(e =>
		{
			e._baseMaxKill = kills; e._diffMaxKill = 0; e._baseDuration = 100; e._durationIntensityPeak = 0.01f; e._deltaDifficulty = 1;
			e._spawnDefinitions.Add(new MonsterSpawnEvent.MonsterSpawnDefinition { baseNumber = size, diffNumber = 0, spawnRate = 0.1f });
			e.EventCompleted += completed;
		}, mgr.transform);
	}

	static WaitEvent Wait(EventManager mgr, float time, Action<BaseEvent> completed)
	{
		// Equal minimum and maximum make the wait last exactly time seconds.
		return Make<WaitEvent>(w => { w._minWaitTime = w._maxWaitTime = time; w.EventCompleted += completed; }, mgr.transform);
	}

	[Fact]
	public void MonsterEventSpawnsItsWaveFromThePoolAndCompletesWhenTheWaveIsKilled()
	{
		GameObject prefab = Prefab("Monster"), done = new GameObject("Done");
		done.SetActive(false);
		EventManager mgr = Manager(prefab, 2);
		int completed = 0;
		// Wave of 3 that needs 4 kills: killing the first three is not enough, so a fourth monster
		// must be respawned and killed.
		Wave(mgr, 3, 4, e => completed++)._enableWhenEventDone = new[] { done };
		mgr.gameObject.SetActive(true);
		// A second manager created after the first is turned off; the first stays the one GameUtil
		// returns.
		EventManager twin = new GameObject("Twin").AddComponent<EventManager>();
		Run(2);
		Assert.Same(mgr, GameUtil.EventManager);
		Assert.False(twin.gameObject.activeSelf);
		// GetMonsterPool hands back the live list, which the later asserts see change, so the two
		// pre-spawned monsters are copied aside first.
		List<GameObject> pool = mgr.GetMonsterPool(prefab), preSpawned = new List<GameObject>(pool);
		Assert.Equal(2, pool.Count);

		Run(120);   // picked at 0.5 s; the live maximum ramps to 3 over the next second
		List<GameObject> live = Live();
		Assert.Equal(3, live.Count);
		Assert.Empty(pool);
		// Both pooled monsters are reused, so only the third was newly instantiated.
		Assert.All(preSpawned, m => Assert.Contains(m, live));
		live.ForEach(Kill);
		Run(10);
		// Three kills out of four: the wave is still running, and its replacement comes from the
		// pool.
		Assert.Equal(0, completed);
		Kill(Live()[0]);
		Run(2);
		Assert.Equal(1, completed);
		Assert.True(done.activeSelf);
		Assert.Equal(1f, mgr.difficulty);
		// Three distinct entries mean no monster was pooled twice.
		Assert.Equal(3, new HashSet<GameObject>(pool).Count);
		Assert.Empty(Live());
	}

	[Fact]
	public void AWaveThatTimesOutWithFewKillsRaisesDifficultyMoreAndItsElitesComeHalfway()
	{
		EventManager mgr = Manager(Prefab("Monster"), 0);
		mgr._spawnDefine.Add(new MonsterSpawnDefine { type = MonsterType.ELITE_ESCHATON_COMMON, spawnPrefab = Prefab("Elite"), isElite = true, canSpawnOnScreen = true });
		int completed = 0;
		// Ten kills are required and none are made, so the wave can only end by timing out after
		// its two seconds.
		MonsterSpawnEvent ev = Wave(mgr, 2, 10, e => completed++);
		ev._baseDuration = 2;
		ev._diffDuration = 0;
		ev._spawnDefinitions.Add(new MonsterSpawnEvent.MonsterSpawnDefinition { type = MonsterType.ELITE_ESCHATON_COMMON, baseNumber = 1 });
		mgr.gameObject.SetActive(true);
		Run(40);   // picked at 0.5 s, elites due at 1.5 s, over at 2.5 s
		// The event creates a spawner per definition; index 1 is the elite one, held off until
		// halfway.
		GameObject elites = ev._spawnDefinitions[1].spawner.gameObject;
		Assert.False(elites.activeSelf);
		Run(60);
		Assert.True(elites.activeSelf);
		Assert.Equal(0, completed);
		Run(60);
		Assert.Equal(1, completed);
		// A timed-out wave raised difficulty by 1.5, where the killed-out wave in the first test
		// raised it by 1.
		Assert.Equal(1.5f, mgr.difficulty);
		Assert.False(elites.activeSelf);
	}

	[Fact]
	public void WaitEventFinishesAfterItsTimeAndAnEarlyResetDropsThePendingFinish()
	{
		EventManager mgr = Manager(Prefab("Monster"), 0);
		int completed = 0;
		WaitEvent wait = Wait(mgr, 1, e => completed++);
		GameObject shown = new GameObject("Shown");
		shown.SetActive(false);
		// Links "Shown" to the wait event, so the object turns on when that event completes.
		Make<ToggleObjectsOnMonsterEventComplete>(t => { t._enableWhenEventComplete = new[] { shown }; t._monsterEventRequired = wait; });
		mgr.gameObject.SetActive(true);
		Run(48);   // picked at 0.5 s, due at 1.5 s
		// Stopping the event before its 1.5 s due time still counts as one completion.
		mgr.StopAllEventOfType(EventSystemType.EVENT_SMALL);
		Assert.Equal(1, completed);
		Assert.True(shown.activeSelf);
		Run(60);   // picked again near 1.3 s: the first run's finish must not end it at 1.5 s
		Assert.Equal(1, completed);
		Run(30);
		Assert.Equal(2, completed);
	}

	[Fact]
	public void TheSystemSkipsEventsOutOfTheirDifficultyOrStillInCooldown()
	{
		EventManager mgr = Manager(Prefab("Monster"), 0);
		int quickDone = 0, hardDone = 0;
		// Finishes 0.05 s after being picked, then has a one-second cooldown, so the next roll
		// falls inside it.
		Wait(mgr, 0.05f, e => quickDone++)._eventCooldown = 1;
		WaitEvent hard = Wait(mgr, 0.05f, e => hardDone++);
		// The huge weight makes any pick of this event show up; its minimum difficulty of 1 keeps
		// it out, since hardDone stays 0.
		hard._probabilityWeight = 1000;
		hard._minDifficulty = 1;
		mgr.gameObject.SetActive(true);
		Run(72);   // picked at 0.5 s; the roll near 1.05 s finds it in cooldown
		Assert.Equal(1, quickDone);
		Run(30);   // usable again at the roll near 1.6 s
		Assert.Equal(2, quickDone);
		Assert.Equal(0, hardDone);
	}

	[Fact]
	public void HordeSpawnerKeepsItsMaximumOffScreenAndStopsAtItsKillLimit()
	{
		// The smaller room leaves little space off screen, so keeping all three spawns out of view
		// is a real constraint.
		room._roomWidth = 24;   // mostly on screen
		room._roomHeight = 14;
		int reached = 0;
		// At most three alive, a spawn every 0.1 s, and five kills in all.
		HordeMonsterSpawner s = Make<HordeMonsterSpawner>(h => { h._objectToSpawn = Prefab("Monster"); h._maxNumObject = 3; h._spawnTime = 0.1f; h._maxNumberOfKills = 5; h.MaxNbKillReached += () => reached++; });
		Run(60);
		List<GameObject> live = Live();
		Assert.Equal(3, live.Count);
		// The viewport runs from 0 to 1 on both axes, so a point inside that rect is on screen.
		Assert.DoesNotContain(live, m => new Rect(0, 0, 1, 1).Contains(GameUtil.ExplorationCamera.ScreenCamera.WorldToViewportPoint(m.transform.position)));
		Kill(live[0]); Kill(live[1]);
		Run(30);
		Assert.Equal(2, s.killCount);
		Assert.Equal(3, Live().Count);
		Kill(Live()[0]);
		Run(30);
		// Three kills made out of five, so the spawner refills only to two.
		Assert.Equal(2, Live().Count);   // only two kills left
		Live().ForEach(Kill);
		Run(30);
		Assert.True(s.maxKilledMonsterReached);
		Assert.Equal(1, reached);
		Assert.Empty(Live());
	}

	[Fact]
	public void CollidersSpawnerFillsItsZoneAndItsMonstersDespawnOnlyAfterTheDelayWithoutCountingAKill()
	{
		// The zone spans x 58 to 62, well away from the player at the origin.
		BoxCollider2D zone = Make<BoxCollider2D>(b => { b.size = new Vector2(4, 4); b.transform.position = new Vector3(60, 0, 0); });
		int spawns = 0;
		CollidersMonsterSpawner s = Make<CollidersMonsterSpawner>(c =>
		{
			c._colliderHolder = zone.transform; c._objectToSpawn = Prefab("Monster"); c._maxNumObject = 2; c._spawnTime = 0.05f;
			// Despawned monsters go back to the pool; despawn waits two seconds and does not raise
			// killCount.
			c._poolObjects = true; c._monsterDespawnDelay = 2; c.SpawnedObject += () => spawns++;
		});
		Run(72);   // far from the player, but kept for the 2 s delay
		List<GameObject> live = Live();
		Assert.Equal(2, spawns);
		Assert.All(live, m => Assert.InRange(m.transform.position.x, 58f, 62f));
		Run(60);   // despawned, back to the pool and spawned again from it
		Assert.Equal(4, spawns);
		Assert.Equal(0, s.killCount);
		// The second round is drawn from the pool, so the same two objects are live again.
		Assert.Equal(new HashSet<GameObject>(live), new HashSet<GameObject>(Live()));
	}

	[Fact]
	public void ObjectSpawnersCapTheirObjectsAndReuseDisabledOnes()
	{
		BoxCollider2D zone = Make<BoxCollider2D>(b => b.size = new Vector2(2, 2));
		Make<CollidersSpawner>(c => { c._colliderHolder = zone.transform; c._objectToSpawn = Prefab("Monster"); c._maxNumObject = 2; c._spawnTime = 0.1f; c._poolObjects = true; });
		Run(30);
		List<GameObject> live = Live();
		Assert.Equal(2, live.Count);
		live[0].SetActive(false);
		// Object.Destroy removes this one at the end of the frame, so the spawner has to replace
		// it rather than reuse it.
		Object.Destroy(live[1]);
		Run(20);
		Assert.Equal(2, Live().Count);
		Assert.Contains(live[0], Live());   // the disabled one is reused, the destroyed one replaced

		// Shots have no Rigidbody2D, so they are counted through Transform rather than Live.
		Make<SimpleObjectSpawner>(s => { s._objectToSpawn = EngineLoop.CreateAsset("Shot"); s._spawnRate = 2; });
		Run(63);
		Assert.Equal(3, Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Shot")).Length);
	}

	[Fact]
	public void AnObjectTurnedOffAsItSpawnsIsPooledOnceAndNotHandedOutTwice()
	{
		int toTurnOff = 1;
		Make<ObjectSpawner>(s =>
		{
			s._objectToSpawn = Prefab("Monster"); s._poolObjects = true; s._nbElementPerSpawn = 3; s._batchSpawnOnEnable = 1;
			// toTurnOff-- > 0 holds only on the first call, so just the first spawned object is
			// turned off.
			s.SpawnedObject += () => { if (toTurnOff-- > 0) Live()[0].SetActive(false); };
		});
		// No frames run: the batch spawns while Make enables the spawner. Two live, not three,
		// means the object turned off mid-spawn went back to the pool and was not handed out again
		// in the same batch.
		Assert.Equal(2, Live().Count);
	}

	static CollisionSwitch Switch(Vector3 at, bool onlyOn = false)
	{
		return Make<CollisionSwitch>(cs =>
		{
			// A trigger box on the switch; only colliders on the PLAYER_ATTACK layer toggle it.
			cs.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			cs._allowedCollisionLayers = new[] { LayerType.PLAYER_ATTACK };
			cs._canOnlyTurnOn = onlyOn; cs.transform.position = at;
		});
	}

	static GameObject Hitter(LayerType layer)
	{
		return Make<BoxCollider2D>(box =>
		{
			// Placed at x = 5, on top of switches built there.
			box.isTrigger = true; box.gameObject.layer = (int)layer; box.transform.position = new Vector3(5, 0, 0);
			// A kinematic body lets this trigger report contacts with the switch's static trigger
			// collider.
			box.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		}).gameObject;
	}

	static void Watch(BaseSwitch[] on, BaseSwitch[] off, GameObject door, bool onlyEnable = false)
	{
		// The door turns on while every switch in on is on and every switch in off is off; with
		// onlyEnable it is never turned back off.
		Make<SwitchWatcher>(w => { w._requiredOn = on; w._requiredOff = off; w._enableWhenConditionMet = new[] { door }; w._canOnlyEnable = onlyEnable; });
	}

	[Fact]
	public void ASwitchHitThroughPhysicsTogglesOncePerContactAndItsWatcherReacts()
	{
		CollisionSwitch cs = Switch(new Vector3(5, 0, 0)), onlyOn = Switch(new Vector3(5, 0, 0), true);
		GameObject lamp = new GameObject("Lamp"), door = new GameObject("Door");
		cs._enableWhenOn = new[] { lamp };
		Watch(new BaseSwitch[] { cs }, new BaseSwitch[0], door);
		Run(2);
		// Lamp and door start active as new objects, so this shows the switch and watcher turned
		// them off.
		Assert.False(lamp.activeSelf || door.activeSelf);
		// A hitter on the PLAYER layer is ignored.
		Object.Destroy(Hitter(LayerType.PLAYER));
		Run(3);
		Assert.False(cs.isActive);

		GameObject hit = Hitter(LayerType.PLAYER_ATTACK);
		Run(10);   // one toggle while the contact lasts
		Assert.True(cs.isActive && lamp.activeSelf && door.activeSelf);
		hit.transform.position = new Vector3(50, 0, 0);
		Run(3);
		// Leaving and coming back is a second contact, so cs toggles off, while the only-on switch
		// stays on.
		hit.transform.position = new Vector3(5, 0, 0);
		Run(3);
		Assert.False(cs.isActive || door.activeSelf);
		Assert.True(onlyOn.isActive);
	}

	[Fact]
	public void WatchersNeedEveryRequiredStateAndToggleOnEnableFlipsSwitches()
	{
		CollisionSwitch a = Switch(Vector3.zero), b = Switch(new Vector3(10, 0, 0));
		GameObject door = new GameObject("Door"), gate = new GameObject("Gate");
		Watch(new BaseSwitch[] { a }, new BaseSwitch[] { b }, door);
		Watch(new BaseSwitch[] { a }, new BaseSwitch[0], gate, true);
		// Both watchers are already awake before the switches change.
		Run(1);
		Make<ToggleSwitchesOnEnable>(t => t._switches = new BaseSwitch[] { a, b });
		// No frames have run since the toggle, so watchers react within the toggle call itself.
		Assert.True(a.isActive && b.isActive && gate.activeSelf);
		Assert.False(door.activeSelf);
		b.ToggleSwitch(false);
		Assert.True(door.activeSelf);
		a.ToggleSwitch(false);
		Assert.False(door.activeSelf);
		Assert.True(gate.activeSelf);   // can only enable
	}

	[Fact]
	public void ACooldownObjectIsNotEnabledAgainUntilItsTimeHasRun()
	{
		// Created off so that the toggler, not Make, is what first enables it.
		BaseCooldownObject c = Make<BaseCooldownObject>(o => o._cooldown = 2f, null, false);
		GameObject toggler = Make<ToggleCooldownObjectOnEnable>(t => t._cooldownObjects.Add(c)).gameObject;
		Assert.True(c.gameObject.activeSelf);
		// Enabling starts the two-second cooldown.
		Assert.False(c.IsAvailable());
		c.gameObject.SetActive(false);
		toggler.SetActive(false);
		toggler.SetActive(true);
		// Re-enabling the toggler during the cooldown does not turn the object back on.
		Assert.False(c.gameObject.activeSelf);
		// 121 steps carry the clock past the two-second cooldown.
		Run(121);
		Assert.True(c.IsAvailable());
		toggler.SetActive(false);
		toggler.SetActive(true);
		Assert.True(c.gameObject.activeSelf);
	}

	[Fact]
	public void SpawnedCooldownObjectsJoinTheirTogglerHiddenAndLeaveItWhenDestroyed()
	{
		// Created off, so both hazards register before it starts enabling them one second apart.
		ToggleCooldownObjectOnEnable toggler = Make<ToggleCooldownObjectOnEnable>(t => { t.nbToEnable = 2; t._timeBetweenEnable = 1; }, null, false);
		GameObject prefab = EngineLoop.CreateAsset("Hazard");
		prefab.AddComponent<SpawnedCooldownObject>()._cooldownManager = toggler;
		GameObject first = Object.Instantiate(prefab), second = Object.Instantiate(prefab);
		// Spawned copies start hidden and join the toggler's list; the asset itself is not
		// counted.
		Assert.False(first.activeSelf);
		Assert.Equal(2, toggler._cooldownObjects.Count);
		toggler.gameObject.SetActive(true);
		Run(1);
		// Only one is enabled at first; the second follows after the one-second gap.
		Assert.Single(new[] { first, second }, g => g.activeSelf);
		Run(60);
		Assert.True(first.activeSelf && second.activeSelf);
		Object.Destroy(first);
		Run(1);
		// Destroying an object removes it from the toggler's list.
		Assert.Single(toggler._cooldownObjects);
	}
}
