using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Dir = RoomConnectionDirection;

/// World generation through the game's classes: rooms as a room bundle scene holds them (a
/// RoomDefinition with its measured doors), regions of section generators (a meta room whose doors
/// are the section's), and the level loader that waits for the generation and finalizes it.
public class GenerationTests : EngineTest
{
	const GenerationFlag Statues = GenerationFlag.R1_OBSTACLES_TIER1;
	static readonly (Dir, float) W3 = (Dir.CONNECTION_LEFT, 3f), E3 = (Dir.CONNECTION_RIGHT, 3f), E13 = (Dir.CONNECTION_RIGHT, 13f);

	public GenerationTests()
	{
		// The game's generation caches are statics that outlive the engine reset.
		RegionGenerator.DestroyGenerationCache();
		GenerationCoordinator.GetInstance().ClearGeneratingSections();
		GenerationCoordinator.GetInstance().ClearCaches();
	}

	// Doors 4 long as RoomDefinition.Generate measures them from the room's bottom-left corner.
	static RoomDefinition Room(Transform parent, string name, float w, float h, params (Dir dir, float at)[] doors)
	{
		GameObject go = parent == null ? EngineLoop.CreateAsset(name) : Child(parent, name);
		RoomDefinition room = go.AddComponent<RoomDefinition>();
		room._roomWidth = w;
		room._roomHeight = h;
		foreach (var (dir, at) in doors)
		{
			Rect r = dir == Dir.CONNECTION_LEFT ? new Rect(0f, at, 0f, 4f) : dir == Dir.CONNECTION_RIGHT ? new Rect(w, at, 0f, 4f)
				: dir == Dir.CONNECTION_UP ? new Rect(at, h, 4f, 0f) : new Rect(at, 0f, 4f, 0f);
			room._connections.Add(new RoomConnection(r, dir, 0));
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
	static RoomDefinition[] Generated(Component gen) => Children(Find(gen.transform, "GeneratedSection")).Select(t => t.GetComponent<RoomDefinition>()).ToArray();
	static Rect Bounds(RoomDefinition r) => new Rect((Vector2)r.transform.localPosition - new Vector2(r._roomWidth, r._roomHeight) / 2f, new Vector2(r._roomWidth, r._roomHeight));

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
		crates.objectsToToggle = new[] { "A", "B", "C" }.Select(n => Child(crates.transform, n)).ToArray();
		crates._noFlagObjectsToToggle = new GameObject[0];
		var layouts = room.gameObject.AddComponent<GenerationFlagLayouts>()._generationLayouts;
		layouts.Add(new GenerationFlagLayouts.GenerationLayout { flag = Statues, layout = Child(room, "StatueLayout") });
		layouts.Add(new GenerationFlagLayouts.GenerationLayout { flag = GenerationFlag.NONE, layout = Child(room, "PlainLayout"), weigth = 0f });
	}

	// The bundle scenes, authored inactive: R1_Rooms (a filler corridor, a mirrored shaft, the required
	// unique shrine), R1_Paths (a filler hall, a crossing whose graph leads from its first edge to the
	// right), R2_Wings (a wing that is a section of its own) and R2_Nooks (its rooms).
	static void BuildBundle(Scene scene)
	{
		var root = new GameObject(scene.name);
		root.SetActive(false);
		root.AddComponent<RoomBundle>();
		if (scene.name == "R1_Rooms")
		{
			Room(root.transform, "Corridor", 10, 10, W3, E3)._isFillerRoom = true;
			Room(root.transform, "Shaft", 10, 20, (Dir.CONNECTION_LEFT, 13f), E3).transform.localScale = new Vector3(-1f, 1f, 1f);
			RoomDefinition shrine = Room(root.transform, "Shrine", 10, 10, W3, E3);
			shrine._isRequired = shrine._isUnique = true;
			Decorate(shrine.transform);
		}
		else if (scene.name == "R2_Wings")
		{
			RoomDefinition wing = Room(root.transform, "Wing", 10, 10, W3, E3);
			wing._isFillerRoom = true;
			wing.gameObject.AddComponent<SectionGenerator>()._roomBundleConfigs.Add(new SectionGenerator.BundleConfig { bundleName = "R2_Nooks" });
		}
		else if (scene.name == "R1_Paths")
		{
			Room(root.transform, "Hall", 10, 10, W3, E3)._isFillerRoom = true;
			RoomDefinition crossing = Room(root.transform, "Crossing", 10, 10, W3, E3);
			crossing._isRequired = crossing._isUnique = true;
			var paths = Child(crossing.transform, "Paths").AddComponent<RandomToggleExclusiveGraph>();
			paths.objectsToToggle = new[] { "Left", "Right" }.Select(n => Child(paths.transform, n)).ToArray();
			paths._noFlagObjectsToToggle = new GameObject[0];
			paths._edges = new List<RandomToggleExclusiveGraph.Edge> { new() { _links = { new() { name = "Right" } } }, new() };
		}
		else
		{
			Room(root.transform, "Nook", 5, 10, W3, E3)._isFillerRoom = true;
			RoomDefinition idol = Room(root.transform, "Idol", 5, 10, W3, E3);
			idol._isRequired = idol._isUnique = true;
		}
	}

	// Section_A: 30 x 20, doors west low and east high, a gate placed by hand; Section_B: 20 x 10.
	static SectionGenerator Section(Transform parent, bool withFlag, string bundle = "R1_Rooms")
	{
		bool a = bundle.EndsWith("R1_Rooms");
		RoomDefinition meta = a ? Room(parent, "Section_A", 30, 20, W3, E13) : Room(parent, "Section_B", 20, 10, W3, E3);
		meta.transform.position = new Vector3(meta._roomWidth / 2f, meta._roomHeight / 2f, 0f);
		SectionGenerator gen = meta.gameObject.AddComponent<SectionGenerator>();
		gen._roomBundleConfigs.Add(new SectionGenerator.BundleConfig { bundleName = bundle, bundleProbabilityModifier = 1f });
		if (withFlag) gen._generationFlags.Add(new GenerationFlagAndOdd { flag = Statues, odd = 1f });
		if (a) Room(Child(meta.transform, "GateCopy").AddComponent<RoomCopy>().transform, "Gate", 10, 10, W3, E3).transform.position = new Vector3(5f, 5f, 0f);
		return gen;
	}

	// The level loader with the current level, and the player, far away while the level loads.
	static LevelLoader Loader()
	{
		GameObject go = Child(null, "LevelLoader", false);
		LevelLoader loader = go.AddComponent<LevelLoader>();
		loader._whiteScreen = Child(go.transform, "White");
		loader._whiteTransitionIn = Child(go.transform, "In", false).AddComponent<FadeEverything>();
		loader._whiteTransitionOut = Child(go.transform, "Out", false).AddComponent<FadeEverything>();
		go.SetActive(true);
		loader.SetCurrentLevel(Child(null, "Level", false).AddComponent<LevelSettings>());
		GameObject player = new GameObject("Player") { tag = "Player" };
		player.transform.position = new Vector3(-20000f, 20000f, 0f);
		Child(player.transform, "Audio").AddComponent<AudioManager>();
		return loader;
	}

	// A level with a region of one section, generated and finalized as the loader waits for it.
	static SectionGenerator Visit(LevelLoader loader, out RegionGenerator region, string bundle = "R1_Rooms")
	{
		EngineLoop.SceneBuilder = BuildBundle;
		GameObject go = Child(null, "Region", false);
		region = go.AddComponent<RegionGenerator>();
		SectionGenerator gen = Section(go.transform, true, bundle);
		region._sectionGenerators.Add(gen);
		go.SetActive(true);
		loader.StartCoroutine("WaitForGeneration");
		Run(30);
		return gen;
	}

	[Fact]
	public void RegionGeneratesAClosedSectionFromTheBundleScene()
	{
		LevelLoader loader = Loader();
		SectionGenerator gen = Visit(loader, out _);

		Assert.True(loader.isLevelReady);
		RoomDefinition[] rooms = Generated(gen);
		Assert.Equal(new[] { "Gate", "Shaft", "Shrine|U|R" }, rooms.Select(r => r.name.Substring(r.name.IndexOf(' ') + 1)).OrderBy(n => n));
		Assert.Equal(new Rect(0f, 0f, 10f, 10f), Bounds(rooms.Single(r => r.name.Contains("Gate"))));
		Rect[] rects = rooms.Select(Bounds).ToArray();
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
		Assert.Equal(new[] { "Decor", "Crates", "StatueLayout" }, Children(shrine).Select(t => t.name));
		Assert.Equal(new[] { "Statue" }, Children(Find(shrine, "Decor")).Select(t => t.name));
		Assert.Single(Children(Find(shrine, "Crates")));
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
	public void ABundleNamedByItsScenePathIsFoundUnderItsSceneNameAndNotLoadedAgain()
	{
		SectionGenerator gen = Visit(Loader(), out _, "Scenes/R1_Rooms");
		Assert.Equal(3, Generated(gen).Length);
		int loads = 0;
		SceneManager.sceneLoaded += (scene, mode) => loads++;
		RoomBundleCache.GetInstance().LoadBundle("Scenes/R1_Rooms");
		Run(1);
		Assert.Equal(0, loads);
	}

	[Fact]
	public void AUniqueRoomUsedInOneSubsectionIsLeftOutOfTheNext()
	{
		RoomDefinition[] wings = Generated(Visit(Loader(), out _, "R2_Wings"));
		Assert.Equal(2, wings.Length);
		RoomDefinition[] inner = wings.SelectMany(w => Generated(w)).ToArray();
		Assert.Equal(4, inner.Length);
		Assert.Single(inner, r => r._roomName == "Idol");
	}

	[Fact]
	public void AGeneratedRoomsExclusiveGraphIsRolledFromItsFirstEdgeWhenFinalized()
	{
		RoomDefinition crossing = Generated(Visit(Loader(), out _, "R1_Paths")).Single(r => r._roomName == "Crossing");
		Assert.Equal(new[] { "Right" }, Children(Find(crossing.transform, "Paths")).Select(t => t.name));
	}

	[Fact]
	public void AChildrenToggleKeepsOneOfItsChildrenAndDestroysTheOthers()
	{
		RandomToggleChildren pick = Child(null, "Pick", false).AddComponent<RandomToggleChildren>();
		pick._isExclusive = true;
		pick.objectsToToggle = pick._noFlagObjectsToToggle = new GameObject[0];
		foreach (string n in new[] { "A", "B", "C" }) Child(pick.transform, n);
		pick.gameObject.SetActive(true);
		Run(2);
		Assert.True(Assert.Single(Children(pick.transform)).gameObject.activeSelf);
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

		// Without the flag: rubble instead of the statue, no crate, the plain layout (what is
		// left unused is destroyed).
		Assert.Equal(new[] { "Decor", "Crates", "PlainLayout" }, Children(plain.transform).Select(t => t.name));
		Assert.Equal(new[] { "Rubble" }, Children(Find(plain.transform, "Decor")).Select(t => t.name));
		Assert.Empty(Children(Find(plain.transform, "Crates")));
		// The flag at odd 0: neither its objects nor the no-flag ones come.
		Assert.Empty(Children(Find(dim.transform, "Decor")));
		Assert.Empty(Children(Find(dim.transform, "Crates")));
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
		List<RoomDefinition> doors = Doors();
		RoomDefinition hall = Room(null, "Hall", 10, 10, W3, E3), shrine = Room(null, "Shrine", 10, 10, W3, E3);
		RoomDefinition shaft = Room(null, "Shaft", 10, 20, W3, E13), closet = Room(null, "Closet", 10, 10, E3);
		RoomDefinition altShrine = Room(null, "AltShrine", 10, 10, W3, E3), hub = Room(null, "Hub", 10, 10, W3, E3);
		hub._minConnectionTotal = 3;

		// Checked as a room is placed: overlap, leaving the section, a second of exclusive uniques.
		Assert.False(new NoOverlapConstraint().PreEvaluate(Layout(doors, 10f, (hall, 0f)), Candidate(shrine, 5f)));
		Assert.False(new SectionSizeContraint(30f, 10f).PreEvaluate(Layout(doors, 10f, (hall, 0f)), Candidate(shaft, 10f)));
		Assert.False(new UniqueRoomConstraint(new List<RoomDefinition> { shrine, altShrine }).PreEvaluate(Layout(doors, 10f, (shrine, 0f)), Candidate(altShrine, 10f)));
		// A door against a wall is sealed, and so is one on the section border with no connector.
		Assert.Equal(1, new NoBlockedConnectionConstraint().EvaluateConstraint(Layout(doors, 10f, (hall, 0f), (closet, 10f))));
		Assert.Equal(1, new NoBlockedConnectionConstraint().EvaluateConstraint(Layout(new List<RoomDefinition>(), 10f, (hall, 0f))));
		Assert.Equal(1, new NoIdenticalNeighborsConstraint().EvaluateConstraint(Layout(doors, 10f, (hall, 0f), (hall, 10f))));
		// Connectors closer than the minimum, and a room that can never use its minimum of doors,
		// are hard; open doors and a missing required room are soft.
		SectionDefinition chain = Layout(doors, 10f, (hall, 0f), (altShrine, 10f), (hub, 20f));
		var (near, minUsed) = (new SectionConnectorsConstraint(doors[0], doors[1], 4, 0), new MinRoomUsedConnectionConstraint());
		Assert.Equal(100, near.EvaluateConstraint(chain));
		Assert.Equal(1, minUsed.EvaluateConstraint(chain));
		Assert.True(near.IsHardConstraint() && minUsed.IsHardConstraint());
		Assert.Equal(1000, new RequiredRoomConstraint(shrine).EvaluateConstraint(chain));
		Assert.Equal(1, new ClosedSectionConstraint(true).EvaluateConstraint(Layout(doors, 10f, (hall, 0f))));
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
}
