using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Dir = RoomConnectionDirection;

/// Rooms as a room bundle scene holds them (RoomDefinition with its doors, already measured), and a
/// region with one section generator whose meta room has a west and an east door.
public class GenerationTests : EngineTest
{
	const GenerationFlag Statues = GenerationFlag.R1_OBSTACLES_TIER1;

	public GenerationTests()
	{
		// The generation caches are statics of the game and outlive the engine reset.
		RegionGenerator.DestroyGenerationCache();
		GenerationCoordinator.GetInstance().ClearGeneratingSections();
		GenerationCoordinator.GetInstance().ClearCaches();
	}

	// A door as RoomDefinition.Generate measures it: left/right doors are 0 wide at x 0 / width,
	// up/down doors 0 high at y height / 0; positions from the room's bottom-left corner.
	static RoomConnection Door(Dir dir, float w, float h, float at, float size = 4f)
	{
		Rect r = dir == Dir.CONNECTION_LEFT ? new Rect(0f, at, 0f, size) : dir == Dir.CONNECTION_RIGHT ? new Rect(w, at, 0f, size)
			: dir == Dir.CONNECTION_UP ? new Rect(at, h, size, 0f) : new Rect(at, 0f, size, 0f);
		return new RoomConnection(r, dir, 0);
	}

	static RoomDefinition Room(Transform parent, string name, float w, float h, params (Dir dir, float at)[] doors)
	{
		GameObject go = parent == null ? EngineLoop.CreateAsset(name) : new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		RoomDefinition room = go.AddComponent<RoomDefinition>();
		room._roomWidth = w;
		room._roomHeight = h;
		foreach (var d in doors) room._connections.Add(Door(d.dir, w, h, d.at));
		return room;
	}

	static readonly (Dir, float) W3 = (Dir.CONNECTION_LEFT, 3f), E3 = (Dir.CONNECTION_RIGHT, 3f), E13 = (Dir.CONNECTION_RIGHT, 13f);

	// The bundle scene: a corridor (filler), a two-storey shaft and the required, unique shrine whose
	// statue needs the Statues generation flag (rubble otherwise).
	static void BuildBundle()
	{
		var root = new GameObject("R1_Rooms").AddComponent<RoomBundle>();
		Room(root.transform, "Corridor", 10, 10, W3, E3)._isFillerRoom = true;
		Room(root.transform, "Shaft", 10, 20, W3, E13);
		RoomDefinition shrine = Room(root.transform, "Shrine", 10, 10, W3, E3);
		shrine._isRequired = shrine._isUnique = true;
		RandomToggle toggle = new GameObject("Decor").AddComponent<RandomToggle>();
		toggle.transform.SetParent(shrine.transform, false);
		toggle._requiredFlag = Statues;
		toggle.objectsToToggle = new[] { Child(toggle.transform, "Statue") };
		toggle._noFlagObjectsToToggle = new[] { Child(toggle.transform, "Rubble") };
	}

	static GameObject Child(Transform parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	static Transform Find(Transform t, string name)
	{
		for (int i = 0; i < t.childCount; i++) if (t.GetChild(i).name == name) return t.GetChild(i);
		return null;
	}

	// The persistent level loader (transitions idle) with the current level.
	static LevelLoader Loader()
	{
		GameObject go = new GameObject("LevelLoader");
		go.SetActive(false);
		LevelLoader loader = go.AddComponent<LevelLoader>();
		loader._whiteScreen = Child(go.transform, "White");
		loader._whiteTransitionIn = Child(go.transform, "In").AddComponent<FadeEverything>();
		loader._whiteTransitionOut = Child(go.transform, "Out").AddComponent<FadeEverything>();
		loader._whiteTransitionIn.gameObject.SetActive(false);
		loader._whiteTransitionOut.gameObject.SetActive(false);
		go.SetActive(true);
		GameObject level = new GameObject("Level");
		level.SetActive(false);
		loader.SetCurrentLevel(level.AddComponent<LevelSettings>());
		return loader;
	}

	static SectionGenerator Section(Transform parent, bool withFlag)
	{
		RoomDefinition meta = Room(parent, "Section_A", 30, 20, W3, E13);
		meta._connections[0].label = "West";
		meta._connections[1].label = "East";
		meta.transform.position = new Vector3(15f, 10f, 0f);
		SectionGenerator gen = meta.gameObject.AddComponent<SectionGenerator>();
		gen._roomBundleConfigs.Add(new SectionGenerator.BundleConfig { bundleName = "R1_Rooms", bundleProbabilityModifier = 1f });
		if (withFlag) gen._generationFlags.Add(new GenerationFlagAndOdd { flag = Statues, odd = 1f });
		return gen;
	}

	[Fact]
	public void RegionGeneratesAClosedSectionFromTheBundleScene()
	{
		EngineLoop.SceneBuilder = scene => { if (scene.name == "R1_Rooms") BuildBundle(); };
		LevelLoader loader = Loader();
		GameObject player = new GameObject("Player") { tag = "Player" };
		player.transform.position = new Vector3(-20000f, 20000f, 0f);
		Child(player.transform, "Audio").AddComponent<AudioManager>();

		GameObject regionGo = new GameObject("Region");
		regionGo.SetActive(false);
		RegionGenerator region = regionGo.AddComponent<RegionGenerator>();
		SectionGenerator gen = Section(regionGo.transform, true);
		region._sectionGenerators.Add(gen);
		regionGo.SetActive(true);
		loader.StartCoroutine("WaitForGeneration");
		Run(30);

		Assert.True(GenerationCoordinator.GetInstance().IsGenerationFinished());
		Assert.True(loader.isLevelReady);
		RoomDefinition[] rooms = Find(gen.transform, "GeneratedSection").GetComponentsInChildren<RoomDefinition>(true);
		foreach (var r in rooms) System.Console.WriteLine("ROOM " + r.name + " " + r.transform.localPosition + " active=" + r.gameObject.activeSelf);
		Assert.Equal(3, rooms.Length);
		Assert.Single(rooms, r => r.name.Contains("Shrine|U|R"));
		Assert.Single(rooms, r => r.name.Contains("Shaft"));
		Rect[] rects = rooms.Select(r => new Rect((Vector2)r.transform.localPosition - new Vector2(r._roomWidth, r._roomHeight) / 2f, new Vector2(r._roomWidth, r._roomHeight))).ToArray();
		for (int i = 0; i < rects.Length; i++)
		{
			Assert.True(rects[i].xMin >= 0f && rects[i].yMin >= 0f && rects[i].xMax <= 30f && rects[i].yMax <= 20f, rooms[i].name);
			for (int j = i + 1; j < rects.Length; j++) Assert.False(rects[i].Overlaps(rects[j]), rooms[i].name + " / " + rooms[j].name);
		}
		// Every door meets a facing door of another room or the section's own west/east door.
		var doors = new List<(Dir dir, Vector2 at)> { (Dir.CONNECTION_RIGHT, new Vector2(0f, 3f)), (Dir.CONNECTION_LEFT, new Vector2(30f, 13f)) };
		for (int i = 0; i < rooms.Length; i++) doors.AddRange(rooms[i]._connections.Select(c => (c.direction, rects[i].position + c.connection.position)));
		foreach (var d in doors)
		{
			Assert.Single(doors, o => o.at == d.at && o.dir == new RoomConnection(d.dir).matchingDirection);
		}
		// The shrine's randomness ran with the section's flag: statue kept, rubble gone.
		RoomDefinition shrine = rooms.Single(r => r.name.Contains("Shrine"));
		Transform decor = Find(shrine.transform, "Decor");
		Assert.True(Find(decor, "Statue").gameObject.activeSelf);
		Assert.Null(Find(decor, "Rubble"));
	}
}
