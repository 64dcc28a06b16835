using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// Jobs 12 (spawning and events) and the switches and cooldown objects of jobs 19/20.
public class SpawnTests : EngineTest
{
	public SpawnTests()
	{
		// The room lookup is throttled on a time kept in the coordinator singleton, which outlives the engine reset.
		typeof(GenerationCoordinator).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		new GameObject("Rewired").AddComponent<Rewired.InputManager>();
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.AddComponent<Rigidbody2D>().gravityScale = 0;
		GameObject cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<tk2dCamera>();
		cam.transform.position = new Vector3(0, 0, -10);
		RoomDefinition room = new GameObject("Room").AddComponent<RoomDefinition>();
		room._roomWidth = 40;
		room._roomHeight = 30;
	}

	static GameObject MonsterPrefab()
	{
		GameObject m = EngineLoop.CreateAsset("Monster");
		m.AddComponent<Rigidbody2D>().gravityScale = 0;
		return m;
	}

	// What DestroyBehaviour does on a pooled death.
	static void Kill(GameObject monster)
	{
		NotifyOnDone notify = monster.GetComponent<NotifyOnDone>();
		monster.SetActive(false);
		notify._disableDestroyEvent = true;
		notify.CanBeReused(true);
		Object.Destroy(notify);
	}

	// Monsters on active objects (pooled ones are inactive).
	static List<GameObject> Live()
	{
		List<GameObject> l = new List<GameObject>();
		foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
			if (rb.gameObject.name.StartsWith("Monster")) l.Add(rb.gameObject);
		return l;
	}

	static T Inactive<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static bool OnScreen(GameObject go)
	{
		Vector3 v = GameUtil.ExplorationCamera.ScreenCamera.WorldToViewportPoint(go.transform.position);
		return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
	}

	EventManager Manager(GameObject prefab, int preSpawned)
	{
		SaveManager.GetInstance();
		new GameObject("Buffs").AddComponent<BuffManager>();
		EventManager mgr = Inactive<EventManager>("EventManager");
		mgr._spawnDefine.Add(new MonsterSpawnDefine { spawnPrefab = prefab, preSpawnedMonsters = preSpawned, canSpawnOnScreen = true });
		mgr._eventSystems.Add(new EventManager.EventSystem { _type = EventSystemType.EVENT_SMALL, _minTime = 0.5f, _maxTime = 0.5f });
		return mgr;
	}

	MonsterSpawnEvent Wave(EventManager mgr, int size, int kills)
	{
		GameObject go = new GameObject("Wave");
		go.transform.parent = mgr.transform;
		MonsterSpawnEvent ev = go.AddComponent<MonsterSpawnEvent>();
		ev._baseMaxKill = kills;
		ev._diffMaxKill = 0;
		ev._baseDuration = 100;
		ev._durationIntensityPeak = 0.01f;
		ev._deltaDifficulty = 1;
		ev._spawnDefinitions.Add(new MonsterSpawnEvent.MonsterSpawnDefinition { baseNumber = size, diffNumber = 0, spawnRate = 0.1f });
		return ev;
	}

	[Fact]
	public void MonsterEventSpawnsItsWaveFromThePoolAndCompletesWhenTheWaveIsKilled()
	{
		GameObject prefab = MonsterPrefab();
		EventManager mgr = Manager(prefab, 2);
		MonsterSpawnEvent ev = Wave(mgr, 3, 4);
		GameObject done = new GameObject("Done");
		done.SetActive(false);
		ev._enableWhenEventDone = new[] { done };
		int started = 0, completed = 0;
		ev.EventStarted += e => started++;
		ev.EventCompleted += e => completed++;
		mgr.gameObject.SetActive(true);
		EventManager twin = new GameObject("Twin").AddComponent<EventManager>();
		Run(2);
		Assert.Same(mgr, GameUtil.EventManager);
		Assert.False(twin.gameObject.activeSelf);
		List<GameObject> pool = mgr.GetMonsterPool(prefab);
		List<GameObject> preSpawned = new List<GameObject>(pool);
		Assert.Equal(2, pool.Count);

		Run(120);   // picked at 0.5 s; the live maximum ramps to 3 over the next second
		Assert.Equal(1, started);
		List<GameObject> live = Live();
		Assert.Equal(3, live.Count);
		Assert.Empty(pool);
		Assert.All(preSpawned, m => Assert.Contains(m, live));

		Kill(live[0]); Kill(live[1]); Kill(live[2]);
		Run(10);
		Assert.Equal(0, completed);
		Kill(Live()[0]);
		Run(2);
		Assert.Equal(1, completed);
		Assert.True(done.activeSelf);
		Assert.Equal(1f, mgr.difficulty);
		Assert.Equal(new HashSet<GameObject>(pool).Count, pool.Count);
		Assert.Empty(Live());
	}

	[Fact]
	public void ASecondWaveStartsWithoutTheOldKillsAndAResetEndsIt()
	{
		GameObject prefab = MonsterPrefab();
		EventManager mgr = Manager(prefab, 0);
		MonsterSpawnEvent ev = Wave(mgr, 2, 2);
		int completed = 0;
		ev.EventCompleted += e => completed++;
		mgr.gameObject.SetActive(true);
		Run(120);
		foreach (GameObject m in Live()) Kill(m);
		Run(2);
		Assert.Equal(1, completed);

		Run(60);
		HordeMonsterSpawner spawner = ev._spawnDefinitions[0].spawner;
		Assert.True(spawner.gameObject.activeSelf);
		Assert.Equal(1, completed);
		mgr.StopAllEventOfType(EventSystemType.EVENT_SMALL);
		Assert.Equal(2, completed);
		Assert.False(spawner.gameObject.activeSelf);
	}

	[Fact]
	public void WaitEventFinishesAfterItsTimeAndAnEarlyResetDropsThePendingFinish()
	{
		EventManager mgr = Manager(MonsterPrefab(), 0);
		WaitEvent wait = new GameObject("Wait").AddComponent<WaitEvent>();
		wait.transform.parent = mgr.transform;
		wait._minWaitTime = wait._maxWaitTime = 1;
		ToggleObjectsOnMonsterEventComplete toggle = Inactive<ToggleObjectsOnMonsterEventComplete>("Toggle");
		GameObject shown = new GameObject("Shown");
		shown.SetActive(false);
		toggle._enableWhenEventComplete = new[] { shown };
		toggle._disableWhenEventComplete = new GameObject[0];
		toggle._monsterEventRequired = wait;
		toggle.gameObject.SetActive(true);
		int completed = 0;
		wait.EventCompleted += e => completed++;
		mgr.gameObject.SetActive(true);

		Run(48);   // picked at 0.5 s, due at 1.5 s
		mgr.StopAllEventOfType(EventSystemType.EVENT_SMALL);
		Assert.Equal(1, completed);
		Assert.True(shown.activeSelf);
		Run(60);   // picked again near 1.3 s: the first run's finish must not end it at 1.5 s
		Assert.Equal(1, completed);
		Run(30);
		Assert.Equal(2, completed);
	}

	[Fact]
	public void AWaveThatTimesOutWithFewKillsRaisesDifficultyMoreAndItsElitesComeHalfway()
	{
		EventManager mgr = Manager(MonsterPrefab(), 0);
		GameObject elitePrefab = EngineLoop.CreateAsset("Elite");
		mgr._spawnDefine.Add(new MonsterSpawnDefine { type = MonsterType.ELITE_ESCHATON_COMMON, spawnPrefab = elitePrefab, isElite = true, canSpawnOnScreen = true });
		MonsterSpawnEvent ev = Wave(mgr, 2, 10);
		ev._baseDuration = 2;
		ev._diffDuration = 0;
		ev._spawnDefinitions.Add(new MonsterSpawnEvent.MonsterSpawnDefinition { type = MonsterType.ELITE_ESCHATON_COMMON, baseNumber = 1, diffNumber = 0 });
		int completed = 0;
		ev.EventCompleted += e => completed++;
		mgr.gameObject.SetActive(true);
		Run(40);   // picked at 0.5 s, elites due at 1.5 s, over at 2.5 s
		HordeMonsterSpawner elites = ev._spawnDefinitions[1].spawner;
		Assert.False(elites.gameObject.activeSelf);
		Run(60);
		Assert.True(elites.gameObject.activeSelf);
		Assert.Equal(0, completed);
		Run(60);
		Assert.Equal(1, completed);
		Assert.Equal(1.5f, mgr.difficulty);
		Assert.False(elites.gameObject.activeSelf);
	}

	[Fact]
	public void TheSystemSkipsEventsOutOfTheirDifficultyOrStillInCooldown()
	{
		EventManager mgr = Manager(MonsterPrefab(), 0);
		WaitEvent quick = new GameObject("Quick").AddComponent<WaitEvent>();
		quick.transform.parent = mgr.transform;
		quick._minWaitTime = quick._maxWaitTime = 0.05f;
		quick._eventCooldown = 1;
		WaitEvent hard = new GameObject("Hard").AddComponent<WaitEvent>();
		hard.transform.parent = mgr.transform;
		hard._minWaitTime = hard._maxWaitTime = 0.05f;
		hard._probabilityWeight = 1000;
		hard._minDifficulty = 1;
		int quickDone = 0, hardDone = 0;
		quick.EventCompleted += e => quickDone++;
		hard.EventCompleted += e => hardDone++;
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
		HordeMonsterSpawner s = Inactive<HordeMonsterSpawner>("Spawner");
		s._objectToSpawn = MonsterPrefab();
		s._maxNumObject = 3;
		s._spawnTime = 0.1f;
		s._maxNumberOfKills = 5;
		int reached = 0;
		s.MaxNbKillReached += () => reached++;
		s.gameObject.SetActive(true);
		Run(60);
		List<GameObject> live = Live();
		Assert.Equal(3, live.Count);
		Assert.All(live, m => Assert.False(OnScreen(m)));

		Kill(live[0]); Kill(live[1]);
		Run(30);
		Assert.Equal(2, s.killCount);
		Assert.Equal(3, Live().Count);
		Kill(Live()[0]);
		Run(30);
		Assert.Equal(2, Live().Count);   // only two kills left
		foreach (GameObject m in Live()) Kill(m);
		Run(30);
		Assert.True(s.maxKilledMonsterReached);
		Assert.Equal(1, reached);
		Assert.Empty(Live());
	}

	[Fact]
	public void CollidersSpawnerFillsItsZoneAndItsMonstersDespawnOnlyAfterTheDelayWithoutCountingAKill()
	{
		GameObject zone = new GameObject("Zone");
		zone.transform.position = new Vector3(60, 0, 0);
		zone.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
		CollidersMonsterSpawner s = Inactive<CollidersMonsterSpawner>("Spawner");
		s._colliderHolder = zone.transform;
		s._objectToSpawn = MonsterPrefab();
		s._maxNumObject = 2;
		s._spawnTime = 0.05f;
		s._poolObjects = true;
		s._monsterDespawnDelay = 2;
		s.gameObject.SetActive(true);
		int spawns = 0;
		s.SpawnedObject += () => spawns++;
		Run(72);   // far from the player, but kept for the 2 s delay
		List<GameObject> live = Live();
		Assert.Equal(2, live.Count);
		Assert.Equal(2, spawns);
		Assert.All(live, m => Assert.InRange(m.transform.position.x, 58f, 62f));

		Run(60);   // despawned, back to the pool and spawned again from it
		Assert.Equal(4, spawns);
		Assert.Equal(0, s.killCount);
		Assert.Equal(new HashSet<GameObject>(live), new HashSet<GameObject>(Live()));
	}

	[Fact]
	public void ObjectSpawnersCapTheirObjectsAndReuseDisabledOnes()
	{
		GameObject zone = new GameObject("Zone");
		zone.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
		CollidersSpawner s = Inactive<CollidersSpawner>("Spawner");
		s._colliderHolder = zone.transform;
		s._objectToSpawn = MonsterPrefab();
		s._maxNumObject = 2;
		s._spawnTime = 0.1f;
		s._poolObjects = true;
		s.gameObject.SetActive(true);
		Run(30);
		List<GameObject> live = Live();
		Assert.Equal(2, live.Count);
		live[0].SetActive(false);
		Object.Destroy(live[1]);
		Run(20);
		List<GameObject> now = Live();
		Assert.Equal(2, now.Count);
		Assert.Contains(live[0], now);   // the disabled one is reused, the destroyed one replaced

		SimpleObjectSpawner simple = Inactive<SimpleObjectSpawner>("Simple");
		simple._objectToSpawn = EngineLoop.CreateAsset("Shot");
		simple._spawnRate = 2;
		simple.gameObject.SetActive(true);
		Run(63);
		Assert.Equal(3, System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Shot")).Length);
	}

	static GameObject Hitter(LayerType layer, Vector3 at)
	{
		GameObject hit = new GameObject("Hit");
		hit.layer = (int)layer;
		Rigidbody2D rb = hit.AddComponent<Rigidbody2D>();
		rb.bodyType = RigidbodyType2D.Kinematic;
		BoxCollider2D box = hit.AddComponent<BoxCollider2D>();
		box.size = Vector2.one;
		box.isTrigger = true;
		hit.transform.position = at;
		return hit;
	}

	static CollisionSwitch Switch(Vector3 at)
	{
		CollisionSwitch cs = Inactive<CollisionSwitch>("Switch");
		BoxCollider2D box = cs.gameObject.AddComponent<BoxCollider2D>();
		box.size = Vector2.one;
		box.isTrigger = true;
		cs._allowedCollisionLayers = new[] { LayerType.PLAYER_ATTACK };
		cs.transform.position = at;
		cs.gameObject.SetActive(true);
		return cs;
	}

	static SwitchWatcher Watcher(BaseSwitch[] on, BaseSwitch[] off, GameObject door)
	{
		SwitchWatcher w = Inactive<SwitchWatcher>("Watcher");
		w._requiredOn = on;
		w._requiredOff = off;
		w._enableWhenConditionMet = new[] { door };
		w.gameObject.SetActive(true);
		return w;
	}

	[Fact]
	public void ASwitchHitThroughPhysicsTogglesOncePerContactAndItsWatcherReacts()
	{
		CollisionSwitch cs = Switch(new Vector3(5, 0, 0)), onlyOn = Switch(new Vector3(5, 0, 0));
		onlyOn._canOnlyTurnOn = true;
		GameObject lamp = new GameObject("Lamp");
		cs._enableWhenOn = new[] { lamp };
		GameObject door = new GameObject("Door");
		Watcher(new BaseSwitch[] { cs }, new BaseSwitch[0], door);
		Run(2);
		Assert.False(lamp.activeSelf);
		Assert.False(door.activeSelf);

		GameObject wrong = Hitter(LayerType.PLAYER, new Vector3(5, 0, 0));
		Run(3);
		Assert.False(cs.isActive);
		Object.Destroy(wrong);

		GameObject hit = Hitter(LayerType.PLAYER_ATTACK, new Vector3(5, 0, 0));
		Run(10);
		Assert.True(cs.isActive);
		Assert.True(lamp.activeSelf);
		Assert.True(door.activeSelf);
		hit.transform.position = new Vector3(50, 0, 0);
		Run(3);
		hit.transform.position = new Vector3(5, 0, 0);
		Run(3);
		Assert.False(cs.isActive);
		Assert.False(door.activeSelf);
		Assert.True(onlyOn.isActive);
	}

	[Fact]
	public void WatchersNeedEveryRequiredStateAndToggleOnEnableFlipsSwitches()
	{
		CollisionSwitch a = Switch(Vector3.zero), b = Switch(new Vector3(10, 0, 0));
		GameObject door = new GameObject("Door"), gate = new GameObject("Gate");
		Watcher(new BaseSwitch[] { a }, new BaseSwitch[] { b }, door);
		Watcher(new BaseSwitch[] { a }, new BaseSwitch[0], gate)._canOnlyEnable = true;
		Run(1);
		ToggleSwitchesOnEnable flip = Inactive<ToggleSwitchesOnEnable>("Flip");
		flip._switches = new BaseSwitch[] { a, b };
		flip.gameObject.SetActive(true);
		Assert.True(a.isActive && b.isActive);
		Assert.False(door.activeSelf);
		Assert.True(gate.activeSelf);

		b.ToggleSwitch(false);
		Assert.True(door.activeSelf);
		a.ToggleSwitch(false);
		Assert.False(door.activeSelf);
		Assert.True(gate.activeSelf);   // can only enable
	}

	[Fact]
	public void ACooldownObjectIsNotEnabledAgainUntilItsTimeHasRun()
	{
		ToggleCooldownObjectOnEnable toggler = Inactive<ToggleCooldownObjectOnEnable>("Toggler");
		BaseCooldownObject c = Inactive<BaseCooldownObject>("Platforms");
		c._cooldown = 2f;
		toggler._cooldownObjects.Add(c);
		toggler.gameObject.SetActive(true);
		Run(1);
		Assert.True(c.gameObject.activeSelf);
		Assert.False(c.IsAvailable());

		c.gameObject.SetActive(false);
		toggler.gameObject.SetActive(false);
		toggler.gameObject.SetActive(true);
		Run(1);
		Assert.False(c.gameObject.activeSelf);
		Run(120);
		Assert.True(c.IsAvailable());
		toggler.gameObject.SetActive(false);
		toggler.gameObject.SetActive(true);
		Run(1);
		Assert.True(c.gameObject.activeSelf);
	}

	[Fact]
	public void SpawnedCooldownObjectsJoinTheirTogglerHiddenAndLeaveItWhenDestroyed()
	{
		ToggleCooldownObjectOnEnable toggler = Inactive<ToggleCooldownObjectOnEnable>("Toggler");
		toggler.nbToEnable = 2;
		toggler._timeBetweenEnable = 1;
		GameObject prefab = EngineLoop.CreateAsset("Hazard");
		prefab.AddComponent<SpawnedCooldownObject>()._cooldownManager = toggler;
		GameObject first = Object.Instantiate(prefab), second = Object.Instantiate(prefab);
		Assert.False(first.activeSelf);
		Assert.Equal(2, toggler._cooldownObjects.Count);

		toggler.gameObject.SetActive(true);
		Run(1);
		Assert.Single(new[] { first, second }, g => g.activeSelf);
		Run(60);
		Assert.True(first.activeSelf && second.activeSelf);
		Object.Destroy(first);
		Run(1);
		Assert.Single(toggler._cooldownObjects);
	}
}
