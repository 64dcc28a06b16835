using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Dir = RoomConnectionDirection;

/// World generation through the game's classes: rooms as a room bundle scene holds them (a
/// RoomDefinition with its measured doors), a region with one section generator whose meta room has
/// a west door low and an east door high, and the level loader that finalizes the generation.
public class GenerationTests : EngineTest
{
	const GenerationFlag Statues = GenerationFlag.R1_OBSTACLES_TIER1;
	static readonly (Dir, float) W3 = (Dir.CONNECTION_LEFT, 3f), E3 = (Dir.CONNECTION_RIGHT, 3f), E13 = (Dir.CONNECTION_RIGHT, 13f);

	public GenerationTests()
	{
		// The generation caches are statics of the game and outlive the engine reset.
		RegionGenerator.DestroyGenerationCache();
		GenerationCoordinator.GetInstance().ClearGeneratingSections();
		GenerationCoordinator.GetInstance().ClearCaches();
	}

	// A door as RoomDefinition.Generate measures it, from the room's bottom-left corner: left/right
	// doors are 0 wide at x 0 / width, up/down doors 0 high at y height / 0.
	static RoomDefinition Room(Transform parent, string name, float w, float h, params (Dir dir, float at)[] doors)
	{
		GameObject go = parent == null ? EngineLoop.CreateAsset(name) : new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		RoomDefinition room = go.AddComponent<RoomDefinition>();
		room._roomWidth = w;
		room._roomHeight = h;
		foreach (var d in doors)
		{
			Rect r = d.dir == Dir.CONNECTION_LEFT ? new Rect(0f, d.at, 0f, 4f) : d.dir == Dir.CONNECTION_RIGHT ? new Rect(w, d.at, 0f, 4f)
				: d.dir == Dir.CONNECTION_UP ? new Rect(d.at, h, 4f, 0f) : new Rect(d.at, 0f, 4f, 0f);
			room._connections.Add(new RoomConnection(r, d.dir, 0));
		}
		return room;
	}

	static GameObject Child(Transform parent, string name, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	static Transform[] Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();
	static Transform Find(Transform t, string name) => Children(t).FirstOrDefault(c => c.name == name);

	// Decor that depends on the Statues flag: a statue (rubble without the flag), one of three
	// crates, and a layout (a plain one without the flag).
	static void Decorate(Transform room)
	{
		RandomToggle toggle = Child(room, "Decor").AddComponent<RandomToggle>();
		toggle._requiredFlag = Statues;
		toggle.objectsToToggle = new[] { Child(toggle.transform, "Statue") };
		toggle._noFlagObjectsToToggle = new[] { Child(toggle.transform, "Rubble") };
		RandomToggleExclusive crates = Child(room, "Crates").AddComponent<RandomToggleExclusive>();
		crates._requiredFlag = Statues;
		crates.objectsToToggle = new[] { Child(crates.transform, "A"), Child(crates.transform, "B"), Child(crates.transform, "C") };
		crates._noFlagObjectsToToggle = new GameObject[0];
		GenerationFlagLayouts layouts = room.gameObject.AddComponent<GenerationFlagLayouts>();
		layouts._generationLayouts.Add(new GenerationFlagLayouts.GenerationLayout { flag = Statues, layout = Child(room, "StatueLayout") });
		layouts._generationLayouts.Add(new GenerationFlagLayouts.GenerationLayout { flag = GenerationFlag.NONE, layout = Child(room, "PlainLayout"), weigth = 0f });
	}

	// The bundle scenes (authored inactive). R1_Rooms: a corridor (filler), a two-storey shaft and the
	// required, unique shrine with the flag-dependent decor. R2_Wings: a wing that is a section of its
	// own, filled from R2_Nooks: a nook (filler) and the required, unique idol.
	static void BuildBundle(UnityEngine.SceneManagement.Scene scene)
	{
		var root = new GameObject(scene.name);
		root.SetActive(false);
		root.AddComponent<RoomBundle>();
		if (scene.name == "R2_Wings")
		{
			RoomDefinition wing = Room(root.transform, "Wing", 10, 10, W3, E3);
			wing._isFillerRoom = true;
			wing.gameObject.AddComponent<SectionGenerator>()._roomBundleConfigs.Add(new SectionGenerator.BundleConfig { bundleName = "R2_Nooks" });
			return;
		}
		if (scene.name == "R2_Nooks")
		{
			Room(root.transform, "Nook", 5, 10, W3, E3)._isFillerRoom = true;
			RoomDefinition idol = Room(root.transform, "Idol", 5, 10, W3, E3);
			idol._isRequired = idol._isUnique = true;
			return;
		}
		Room(root.transform, "Corridor", 10, 10, W3, E3)._isFillerRoom = true;
		Room(root.transform, "Shaft", 10, 20, (Dir.CONNECTION_LEFT, 13f), E3).transform.localScale = new Vector3(-1f, 1f, 1f);
		RoomDefinition shrine = Room(root.transform, "Shrine", 10, 10, W3, E3);
		shrine._isRequired = shrine._isUnique = true;
		Decorate(shrine.transform);
	}

	static SectionGenerator Section(Transform parent, bool withFlag, string bundle = "R1_Rooms", float width = 30f)
	{
		RoomDefinition meta = bundle == "R1_Rooms" ? Room(parent, "Section_A", width, 20, W3, E13) : Room(parent, "Section_B", width, 10, W3, E3);
		meta.transform.position = new Vector3(meta._roomWidth / 2f, meta._roomHeight / 2f, 0f);
		SectionGenerator gen = meta.gameObject.AddComponent<SectionGenerator>();
		gen._roomBundleConfigs.Add(new SectionGenerator.BundleConfig { bundleName = bundle, bundleProbabilityModifier = 1f });
		if (withFlag) gen._generationFlags.Add(new GenerationFlagAndOdd { flag = Statues, odd = 1f });
		if (bundle == "R1_Rooms" && parent != null)
		{
			// A room placed by hand in the section's bottom-left corner.
			GameObject copy = Child(meta.transform, "GateCopy");
			copy.AddComponent<RoomCopy>();
			Room(copy.transform, "Gate", 10, 10, W3, E3).transform.position = new Vector3(5f, 5f, 0f);
		}
		return gen;
	}

	// The persistent level loader (transitions idle) with the current level, and the player, kept
	// far away while the level loads as the loader does.
	static LevelLoader Loader()
	{
		GameObject go = new GameObject("LevelLoader");
		go.SetActive(false);
		LevelLoader loader = go.AddComponent<LevelLoader>();
		loader._whiteScreen = Child(go.transform, "White");
		loader._whiteTransitionIn = Child(go.transform, "In", false).AddComponent<FadeEverything>();
		loader._whiteTransitionOut = Child(go.transform, "Out", false).AddComponent<FadeEverything>();
		go.SetActive(true);
		GameObject level = new GameObject("Level");
		level.SetActive(false);
		loader.SetCurrentLevel(level.AddComponent<LevelSettings>());
		GameObject player = new GameObject("Player") { tag = "Player" };
		player.transform.position = new Vector3(-20000f, 20000f, 0f);
		Child(player.transform, "Audio").AddComponent<AudioManager>();
		return loader;
	}

	// A level with a region of one section, generated and finalized as the loader waits for it.
	static SectionGenerator Visit(LevelLoader loader, out RegionGenerator region, string bundle = "R1_Rooms", float width = 30f)
	{
		EngineLoop.SceneBuilder = BuildBundle;
		GameObject regionGo = new GameObject("Region");
		regionGo.SetActive(false);
		region = regionGo.AddComponent<RegionGenerator>();
		SectionGenerator gen = Section(regionGo.transform, true, bundle, width);
		region._sectionGenerators.Add(gen);
		regionGo.SetActive(true);
		loader.StartCoroutine("WaitForGeneration");
		Run(30);
		return gen;
	}

	static RoomDefinition[] Generated(SectionGenerator gen) => Children(Find(gen.transform, "GeneratedSection")).Select(t => t.GetComponent<RoomDefinition>()).ToArray();
	static Rect Bounds(RoomDefinition r) => new Rect((Vector2)r.transform.localPosition - new Vector2(r._roomWidth, r._roomHeight) / 2f, new Vector2(r._roomWidth, r._roomHeight));

	[Fact]
	public void RegionGeneratesAClosedSectionFromTheBundleScene()
	{
		LevelLoader loader = Loader();
		SectionGenerator gen = Visit(loader, out _);

		Assert.True(GenerationCoordinator.GetInstance().IsGenerationFinished());
		Assert.True(loader.isLevelReady);
		RoomDefinition[] rooms = Generated(gen);
		Assert.Equal(3, rooms.Length);
		Assert.Single(rooms, r => r.name.EndsWith("Shrine|U|R"));
		Assert.Single(rooms, r => r.name.Contains("Shaft"));
		Rect[] rects = rooms.Select(Bounds).ToArray();
		Assert.Equal(new Rect(0f, 0f, 10f, 10f), Bounds(rooms.Single(r => r.name.Contains("Gate"))));
		for (int i = 0; i < rects.Length; i++)
		{
			Assert.True(rects[i].xMin >= 0f && rects[i].yMin >= 0f && rects[i].xMax <= 30f && rects[i].yMax <= 20f, rooms[i].name);
			for (int j = i + 1; j < rects.Length; j++) Assert.False(rects[i].Overlaps(rects[j]), rooms[i].name + " / " + rooms[j].name);
		}
		// Every door meets one facing door: another room's, or the section's own west/east door.
		var doors = new List<(Dir dir, Vector2 at)> { (Dir.CONNECTION_RIGHT, new Vector2(0f, 3f)), (Dir.CONNECTION_LEFT, new Vector2(30f, 13f)) };
		for (int i = 0; i < rooms.Length; i++) doors.AddRange(rooms[i]._connections.Select(c => (c.direction, rects[i].position + c.connection.position)));
		foreach (var d in doors) Assert.Single(doors, o => o.at == d.at && o.dir == new RoomConnection(d.dir).matchingDirection);

		// Rooms wait switched off until the player comes near; the shrine's decor was rolled with
		// the section's flag when the loader finalized the generation.
		Assert.All(rooms, r => Assert.False(r.gameObject.activeSelf));
		GameUtil.PlayerObject.transform.position = new Vector3(15f, 10f, 0f);
		Run(10);
		Assert.All(rooms, r => Assert.True(r.gameObject.activeSelf));
		Transform shrine = rooms.Single(r => r.name.Contains("Shrine")).transform;
		Assert.True(Find(Find(shrine, "Decor"), "Statue").gameObject.activeSelf);
		Assert.Null(Find(Find(shrine, "Decor"), "Rubble"));
		Assert.Single(Children(Find(shrine, "Crates")));
		Assert.NotNull(Find(shrine, "StatueLayout"));
		Assert.Null(Find(shrine, "PlainLayout"));
	}

	[Fact]
	public void ARevisitedRegionRebuildsItsSavedSectionInsteadOfGeneratingAgain()
	{
		LevelLoader loader = Loader();
		SectionGenerator first = Visit(loader, out RegionGenerator region);
		string[] layout = Generated(first).Select(r => r._roomName + Bounds(r)).OrderBy(n => n).ToArray();
		loader.LeavingLevel.Invoke();
		RegionGenerator.DestroyGenerationCache();
		Object.Destroy(region.gameObject);
		Run(1);

		var logs = new List<string>();
		Application.logMessageReceived += (text, stack, type) => logs.Add(text);
		SectionGenerator second = Visit(loader, out _);
		Assert.DoesNotContain(logs, l => l.StartsWith("Time to generate"));
		Assert.Equal(layout, Generated(second).Select(r => r._roomName + Bounds(r)).OrderBy(n => n).ToArray());
	}

	[Fact]
	public void AUniqueRoomUsedInOneSubsectionIsLeftOutOfTheNext()
	{
		SectionGenerator gen = Visit(Loader(), out _, "R2_Wings", 20f);
		RoomDefinition[] wings = Generated(gen);
		Assert.Equal(2, wings.Length);
		Assert.All(wings, w => Assert.Equal(2, Generated(w.GetComponent<SectionGenerator>()).Length));
		Assert.Single(wings.SelectMany(w => Generated(w.GetComponent<SectionGenerator>())), r => r._roomName == "Idol");
	}

	[Fact]
	public void RoomRandomnessFollowsTheSectionsGenerationFlag()
	{
		Loader();
		Transform level = new GameObject("Level").transform;
		SectionGenerator without = Section(level, false), zeroOdd = Section(level, true);
		zeroOdd._generationFlags[0].odd = 0f;
		RoomDefinition plain = Room(without.transform, "Shrine", 10, 10), dim = Room(zeroOdd.transform, "Shrine", 10, 10);
		Decorate(plain.transform);
		Decorate(dim.transform);
		GenerationCoordinator.GetInstance().FinalizeRoomDefinition(plain);
		GenerationCoordinator.GetInstance().FinalizeRoomDefinition(dim);
		Run(1);

		// Without the flag: rubble instead of the statue, no crate, the plain layout.
		Transform decor = Find(plain.transform, "Decor");
		Assert.Null(Find(decor, "Statue"));
		Assert.True(Find(decor, "Rubble").gameObject.activeSelf);
		Assert.Equal(0, Find(plain.transform, "Crates").childCount);
		Assert.Null(Find(plain.transform, "StatueLayout"));
		Assert.True(Find(plain.transform, "PlainLayout").gameObject.activeSelf);
		// The flag at odd 0: its objects never come, and neither do the no-flag ones.
		Assert.Equal(0, Find(dim.transform, "Decor").childCount);
		Assert.Equal(0, Find(dim.transform, "Crates").childCount);
	}

	// The connector rooms of a section 30 wide with its west and east doors at height 3.
	static List<RoomDefinition> Doors() => Room(new GameObject("Level").transform, "Meta", 30, 10, W3, E3).CreateConnectorsRoomDefinition();

	// A layout as the generator builds it: the connector rooms first, then rooms by their corners.
	static SectionDefinition Layout(List<RoomDefinition> doors, float height, params (RoomDefinition room, float x)[] rooms)
	{
		SectionDefinition def = GenerationCoordinator.GetInstance().CreateSectionDefinition();
		foreach (RoomDefinition c in doors) def.AddNewSectionRoom(GenerationCoordinator.GetInstance().CreateSectionRoom(c, c.transform.localPosition), 30f, height);
		foreach (var r in rooms) def.AddNewSectionRoom(Candidate(r.room, r.x), 30f, height);
		return def;
	}

	static SectionDefinition.SectionRoom Candidate(RoomDefinition room, float x, float y = 0f) => GenerationCoordinator.GetInstance().CreateSectionRoom(room, new Vector2(x, y));

	[Fact]
	public void ConstraintsAcceptAClosedChainBetweenTheSectionDoors()
	{
		List<RoomDefinition> doors = Doors();
		RoomDefinition hall = Room(null, "Hall", 10, 10, W3, E3), shrine = Room(null, "Shrine", 10, 10, W3, E3);
		RoomDefinition corridor = Room(null, "Corridor", 10, 10, W3, E3), altShrine = Room(null, "AltShrine", 10, 10, W3, E3);
		hall._minConnectionTotal = 2;
		var constraints = new List<IGenerationConstraint> { new SectionSizeContraint(30f, 10f), new NoOverlapConstraint(),
			new NoBlockedConnectionConstraint(), new NoIdenticalNeighborsConstraint(), new MinRoomUsedConnectionConstraint(),
			new SectionConnectorsConstraint(doors[0], doors[1], 3, 0), new ClosedSectionConstraint(true), new RequiredRoomConstraint(shrine),
			new UniqueRoomConstraint(new List<RoomDefinition> { shrine, altShrine }) };

		SectionDefinition def = Layout(doors, 10f);
		foreach (var (room, x) in new[] { (hall, 0f), (shrine, 10f), (corridor, 20f) })
		{
			SectionDefinition.SectionRoom candidate = Candidate(room, x);
			Assert.All(constraints, c => Assert.True(c.PreEvaluate(def, candidate), c.GetType().Name));
			def.AddNewSectionRoom(candidate, 30f, 10f);
		}
		Assert.All(constraints, c => Assert.Equal(0, c.EvaluateConstraint(def)));
	}

	[Fact]
	public void ConstraintsRejectOverlapsOverrunsWallsTwinsRepeatsAndMissingRooms()
	{
		List<RoomDefinition> doors = Doors(), none = new List<RoomDefinition>();
		RoomDefinition hall = Room(null, "Hall", 10, 10, W3, E3), shrine = Room(null, "Shrine", 10, 10, W3, E3);
		RoomDefinition shaft = Room(null, "Shaft", 10, 20, W3, E13), closet = Room(null, "Closet", 10, 10, E3);
		RoomDefinition altShrine = Room(null, "AltShrine", 10, 10, W3, E3), hub = Room(null, "Hub", 10, 10, W3, E3);
		hub._minConnectionTotal = 3;

		// Checked as a room is placed: overlap, leaving the section, a second of exclusive uniques.
		Assert.False(new NoOverlapConstraint().PreEvaluate(Layout(doors, 10f, (hall, 0f)), Candidate(shrine, 5f)));
		Assert.False(new SectionSizeContraint(30f, 10f).PreEvaluate(Layout(doors, 10f, (hall, 0f)), Candidate(shaft, 10f)));
		Assert.False(new UniqueRoomConstraint(new List<RoomDefinition> { shrine, altShrine }).PreEvaluate(Layout(doors, 10f, (shrine, 0f)), Candidate(altShrine, 10f)));
		// A door against a wall is sealed, hard; so is a door on the section border with no connector.
		var blocked = new NoBlockedConnectionConstraint();
		Assert.Equal(1, blocked.EvaluateConstraint(Layout(doors, 10f, (hall, 0f), (closet, 10f))));
		Assert.Equal(1, blocked.EvaluateConstraint(Layout(none, 10f, (hall, 0f))));
		Assert.Equal(1, new NoIdenticalNeighborsConstraint().EvaluateConstraint(Layout(doors, 10f, (hall, 0f), (hall, 10f))));
		// Connectors closer than the minimum are hard; open doors and a missing required room are soft.
		SectionDefinition chain = Layout(doors, 10f, (hall, 0f), (altShrine, 10f), (hub, 20f));
		var near = new SectionConnectorsConstraint(doors[0], doors[1], 4, 0);
		Assert.Equal(100, near.EvaluateConstraint(chain));
		Assert.True(near.IsHardConstraint());
		Assert.Equal(1000, new RequiredRoomConstraint(shrine).EvaluateConstraint(chain));
		Assert.Equal(1, new ClosedSectionConstraint(true).EvaluateConstraint(Layout(doors, 10f, (hall, 0f))));
		// A room that can never reach its minimum of used doors is hard.
		var minUsed = new MinRoomUsedConnectionConstraint();
		Assert.Equal(1, minUsed.EvaluateConstraint(chain));
		Assert.True(minUsed.IsHardConstraint());
	}

	[Fact]
	public void OptionalDeadEndsBehindBlockableDoorsArePrunedUnlessRewarded()
	{
		// Halls with a blockable door up, under an empty attic and a vault holding a chest.
		RoomDefinition hall = Room(null, "Hall", 10, 10, W3, E3, (Dir.CONNECTION_UP, 3f));
		RoomDefinition attic = Room(null, "Attic", 10, 10, (Dir.CONNECTION_DOWN, 3f)), vault = Room(null, "Vault", 10, 10, (Dir.CONNECTION_DOWN, 3f));
		foreach (RoomDefinition r in new[] { hall, attic, vault }) r._connections.Last().optionalBlocker = Child(r.transform, "Blocker");
		Child(vault.transform, "Chest").AddComponent<BaseReward>();
		SectionDefinition def = Layout(Doors(), 20f, (hall, 0f), (hall, 10f), (hall, 20f));
		def.AddNewSectionRoom(Candidate(attic, 0f, 10f), 30f, 20f);
		def.AddNewSectionRoom(Candidate(vault, 20f, 10f), 30f, 20f);

		new NoOptionalDeadendConstraint().SetupDefinition(def);
		Assert.DoesNotContain(def._rooms, r => r.room == attic);
		Assert.DoesNotContain(def._rooms.SelectMany(r => r.neighbors), n => n.room != null && n.room.room == attic);
		Assert.Contains(def._rooms, r => r.room == vault);
	}

	[Fact]
	public void AssetBundleManagerLoadsEachBundleFolderOnceUntilUnloaded()
	{
		string folder = Path.Combine(PersistentPath, "bundles", "r1_rooms");
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "Corridor.prefab"), "");
		AssetBundleManager manager = new GameObject("AssetBundles").AddComponent<AssetBundleManager>();
		Assert.Same(manager, GameUtil.AssetBundleManager);

		AssetBundle bundle = manager.LoadAssetBundle(folder);
		Assert.NotNull(bundle);
		Assert.Same(bundle, manager.LoadAssetBundle(folder));
		manager.UnloadAssetBundle(folder);
		AssetBundle reloaded = null;
		manager.LoadAssetBundleAsync(folder, b => reloaded = b);
		Run(2);
		Assert.NotNull(reloaded);
		Assert.NotSame(bundle, reloaded);
		Assert.Equal(new[] { "corridor.prefab" }, reloaded.GetAllAssetNames());
	}
}
