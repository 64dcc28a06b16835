/*
 * Tests for the in-game map, built from hand-made scene objects: Map() assembles a map camera that
 * follows the player plus a SectionMap with its templates and holders, Room() makes level rooms,
 * and MapRoomOf() finds the copy the map made of a given room. Rooms and icons must exist before
 * Map() is called and Run() lets the map generate them, so each test creates its level first, then
 * the map, then steps frames. The later tests cover the edge pointer, dynamic icons, connection
 * toggles and the on-screen player marker.
 */
using Rewired;
using UnityEngine;
using Xunit;

public class MapTests : FreshSaveTest
{
	/// <summary>
	/// Set by Map() and read by MapRoomOf(), so Map() has to run before any room lookup.
	/// </summary>
	SectionMap _map;

	/// The map camera following the player, and the map with its room, icon and connection templates.
	SectionMap Map()
	{
		// The camera and the map are created inactive and switched on only after their fields are
		// filled, so their own setup already sees the templates and the follow target.
		GameObject cameraGo = JobScene.Go("MapCamera", null, false);
		cameraGo.tag = "MapCamera";
		cameraGo.AddComponent<Camera>();
		tk2dCamera mapCamera = cameraGo.AddComponent<tk2dCamera>();
		FollowObjectMovement follow = cameraGo.AddComponent<FollowObjectMovement>();
		// A zero move speed makes the camera follow its target with no catch-up, which the pointer
		// test relies on when the player jumps 98 units.
		follow._followObject = cameraGo.AddComponent<PlayerTarget>();
		follow._moveSpeed = 0f;
		cameraGo.SetActive(true);
		GameObject mapGo = JobScene.Go("Map", null, false);
		_map = mapGo.AddComponent<SectionMap>();
		_map._mapCamera = mapCamera;
		_map._roomTemplate = JobScene.Go("Room", null, false);
		// One object serves as all three permanent templates and one as all three connection
		// templates, so every room or connection copy gets the same name and components whatever
		// kind it is.
		_map._permanentRoomTemplate = _map._sectionTemplate = _map._endlessHordeSectionTemplate = JobScene.Go("PermanentRoom", null, false);
		_map._permanentRoomTemplate.AddComponent<SpriteRenderer>();
		_map._connectionTemplate = _map._permanentConnectionTemplate = _map._sectionConnectionTemplate = JobScene.Go("Connection", null, false);
		MapConnectionToggle toggle = _map._connectionTemplate.AddComponent<MapConnectionToggle>();
		toggle._connectionBlock = JobScene.Go("Block", _map._connectionTemplate);
		_map._roomHolder = JobScene.Go("Rooms", mapGo);
		_map._generatedRoomHolder = JobScene.Go("GeneratedRooms", mapGo);
		mapGo.SetActive(true);
		return _map;
	}

	/// <summary>
	/// Each room is 10 by 10 with no icons unless the caller replaces _icons; permanent decides
	/// which holder the map puts it in and whether it is remembered across a rebuild.
	/// </summary>
	static MapInfo Room(string name, Vector3 position, bool permanent, params RoomConnection[] connections)
	{
		GameObject go = JobScene.Go(name, null, false);
		go.transform.position = position;
		RoomDefinition room = go.AddComponent<RoomDefinition>();
		room._roomWidth = room._roomHeight = 10f;
		room._connections.AddRange(connections);
		MapInfo info = go.AddComponent<MapInfo>();
		info._isPermanentRoom = permanent;
		info._icons = new MapInfo.MapIcon[0];
		go.SetActive(true);
		return info;
	}

	/// <summary>
	/// Searches both holders for a child whose local x and y equal the room's world x and y and
	/// whose name ends in "Room(Clone)", which skips connection copies at the same spot; returns
	/// null when nothing matches.
	/// </summary>
	GameObject MapRoomOf(MapInfo info)
	{
		foreach (Transform holder in new[] { _map._roomHolder.transform, _map._generatedRoomHolder.transform })
		{
			for (int i = 0; i < holder.childCount; i++)
			{
				Transform room = holder.GetChild(i);
				if ((Vector2)room.localPosition == (Vector2)info.transform.position && room.name.EndsWith("Room(Clone)")) return room.gameObject;
			}
		}
		return null;
	}

	[Fact]
	public void ARoomShowsOnTheMapOnceThePlayerHasBeenInIt()
	{
		// The player starts at (50, 50), outside both rooms, so neither room is discovered yet.
		JobScene.Player(new Vector3(50f, 50f, 0f));
		JobScene.Loader();
		// The door's mapRequiredFlag ties its map block to INTRO_DONE: the block stays up until
		// the flag is added below.
		RoomConnection door = new RoomConnection(new Rect(10, 4, 0, 2), (RoomConnectionDirection)0, 0) { mapRequiredFlag = GameFlag.INTRO_DONE };
		MapInfo hall = Room("Hall", Vector3.zero, true, door);
		MapInfo cave = Room("Cave", new Vector3(20f, 0f, 0f), false);
		hall._discoverOnDiscovery.Add(cave);
		Map();
		Run(2);
		GameObject hallOnMap = MapRoomOf(hall), caveOnMap = MapRoomOf(cave);
		Assert.Same(_map._roomHolder.transform, hallOnMap.transform.parent);
		Assert.Same(_map._generatedRoomHolder.transform, caveOnMap.transform.parent);
		// Worked number: the room is 10 wide and its map copy has an x scale of 11.
		Assert.Equal(new Vector3(11f, 11f, 1f), hallOnMap.transform.localScale);
		Assert.False(hallOnMap.activeSelf || caveOnMap.activeSelf);
		GameObject block = hallOnMap.GetComponentInChildren<MapConnectionToggle>(true)._connectionBlock;
		Vector3 doorOnMap = block.transform.parent.localPosition; // on the room's right side, in front of it
		// The door's local x of 5/11 times the room's scale of 11 gives 5 units, half the 10-unit
		// room width, which is the right edge.
		Assert.True(Mathf.Approximately(doorOnMap.x, 5f / 11f) && doorOnMap.y == 0f && Mathf.Approximately(doorOnMap.z, -0.02f), doorOnMap.ToString());

		// Moving to (1, 1) puts the player inside the hall, which discovers it and, through
		// _discoverOnDiscovery, the cave too.
		JobScene.MovePlayer(new Vector2(1f, 1f));
		Run(2);
		Assert.True(hallOnMap.activeSelf && caveOnMap.activeSelf); // the cave is revealed with the hall
		Assert.True(hall.IsRoomDiscovered());
		Assert.True(block.activeSelf);
		SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.INTRO_DONE);
		// Adding the flag hands the block to FadeAndDestroy rather than turning it off at once, so
		// it is still active when checked above.
		Assert.NotNull(block.GetComponent<FadeAndDestroy>());

		_map.DeleteMapReferences(); // a new level: the map is built again from the save
		_map.GenerateMap();
		Run(1);
		Assert.True(MapRoomOf(hall).activeSelf);
		Assert.False(MapRoomOf(cave).activeSelf); // only permanent rooms are remembered
	}

	[Fact]
	public void TheBigMapOpensWhileShowMapIsHeld()
	{
		JobScene.Player(Vector3.zero);
		JobScene.Loader();
		JobScene.Input();
		Map();
		Run(2);
		FollowObjectMovement follow = _map._mapCamera.GetComponent<FollowObjectMovement>();

		ReInput.controllers.Keyboard.SetKey(KeyCode.Tab, true);
		ReInput.controllers.Keyboard.SetKey(KeyCode.D, true);
		// Tab and D stay held for 30 frames, long enough for the big map to open and for the pan
		// to move past one unit.
		Run(30); // the map disables the player's input but keeps reading ShowMap
		Assert.True(GameUtil.HasTempFlag(GameFlag.TEMP_ENABLE_BIG_MAP));
		Assert.False(GameUtil.Input.enabled);
		Assert.True(follow._targetOffset.x > 1f); // moving pans the big map
		Assert.Equal(0f, follow._targetOffset.y);

		ReInput.controllers.Keyboard.SetKey(KeyCode.Tab, false);
		ReInput.controllers.Keyboard.SetKey(KeyCode.D, false);
		Run(30);
		Assert.False(GameUtil.HasTempFlag(GameFlag.TEMP_ENABLE_BIG_MAP));
		Assert.True(GameUtil.Input.enabled);
		// Letting go closes the map, gives input back and puts the camera offset back to zero.
		Assert.Equal(Vector2.zero, follow._targetOffset);
	}

	[Fact]
	public void APointerAtTheMapEdgeShowsWhereAnIconOutOfViewIs()
	{
		JobScene.Player(Vector3.zero);
		JobScene.Loader();
		tk2dSpriteCollectionData sprites = new GameObject("Sprites").AddComponent<tk2dSpriteCollectionData>();
		sprites.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "Boss" } };
		// The lair sits 100 units to the right, well outside the view from the origin, so its icon
		// needs the edge pointer.
		MapInfo lair = Room("Lair", new Vector3(100f, 0f, 0f), true);
		GameObject icon = JobScene.Go("IconBoss", lair.gameObject);
		icon.transform.localPosition = Vector3.zero;
		icon.AddComponent<tk2dSprite>().SetSprite(sprites, "Boss");
		lair._icons = new[] { new MapInfo.MapIcon { icon = icon, alwaysVisible = true } };
		Map();
		Run(2);
		Assert.True(_map.GetPermanentIcon("Boss", 0).gameObject.activeInHierarchy); // always visible, even before the room is found

		GameObject frame = JobScene.Go("MapFrame");
		MeshFilter quad = frame.AddComponent<MeshFilter>();
		// The mesh's two vertices give the frame bounds of 8 by 4 centred on the origin, so its
		// half-width is 4.
		quad.sharedMesh = new Mesh { vertices = new[] { new Vector3(-4f, -2f, 0f), new Vector3(4f, 2f, 0f) } };
		GameObject pointerGo = JobScene.Go("Pointer", null, false);
		MapPointer pointer = pointerGo.AddComponent<MapPointer>();
		pointer._mapMesh = frame.AddComponent<MeshRenderer>();
		pointer._targetSpriteName = "Boss";
		pointer._enablePointer = JobScene.Go("Arrow");
		pointer._disablePointer = JobScene.Go("NoArrow");
		pointer._borderMargin = 2f;
		// The pointer is read right after activation without a frame step, so it places itself
		// when enabled.
		pointerGo.SetActive(true);
		Assert.True(pointer._enablePointer.activeSelf && !pointer._disablePointer.activeSelf);
		// The expected x is the frame's half-width of 4 scaled by 8.6 / 9.6, on the y axis since
		// the icon lies straight to the right.
		Assert.Equal(4f * 8.6f / 9.6f, pointerGo.transform.position.x, 3); // on the frame, where the view's edge is
		Assert.Equal(0f, pointerGo.transform.position.y, 3);
		Assert.Equal(90f, pointerGo.transform.rotation.eulerAngles.z, 3); // its tip (down) turned to the right

		// With the player at 98 the camera is close enough to the icon that it is in view, so the
		// arrow hides and the no-arrow object shows.
		JobScene.MovePlayer(new Vector2(98f, 0f)); // the map camera follows the player near the icon
		Run(2);
		Assert.True(!pointer._enablePointer.activeSelf && pointer._disablePointer.activeSelf);

		pointerGo.SetActive(false);
		// _index picks which icon with that sprite name to point at; index 1 finds none, so
		// re-enabling shows the no-arrow object.
		pointer._index = 1; // no second such icon
		pointerGo.SetActive(true);
		Assert.True(!pointer._enablePointer.activeSelf && pointer._disablePointer.activeSelf);
	}

	[Fact]
	public void ARoomCanHoldTwoAlwaysVisibleIcons()
	{
		JobScene.Player(Vector3.zero);
		JobScene.Loader();
		tk2dSpriteCollectionData sprites = new GameObject("Sprites").AddComponent<tk2dSpriteCollectionData>();
		// Two sprite definitions in one collection so both icons can be found by name through
		// GetPermanentIcon.
		sprites.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "Boss" }, new tk2dSpriteDefinition { name = "Key" } };
		MapInfo vault = Room("Vault", new Vector3(100f, 0f, 0f), true);
		GameObject boss = JobScene.Go("IconBoss", vault.gameObject), key = JobScene.Go("IconKey", vault.gameObject);
		boss.AddComponent<tk2dSprite>().SetSprite(sprites, "Boss");
		key.AddComponent<tk2dSprite>().SetSprite(sprites, "Key");
		vault._icons = new[] { new MapInfo.MapIcon { icon = boss, alwaysVisible = true }, new MapInfo.MapIcon { icon = key, alwaysVisible = true } };
		Map();
		Run(2);
		Assert.True(_map.GetPermanentIcon("Boss", 0).gameObject.activeInHierarchy);
		Assert.True(_map.GetPermanentIcon("Key", 0).gameObject.activeInHierarchy);
	}

	[Fact]
	public void AMovingObjectsIconIsPutOnTheMapAndLeavesAMarkWhenDestroyed()
	{
		JobScene.Player(Vector3.zero);
		JobScene.Loader();
		Map();
		GameObject chest = JobScene.Go("Chest", null, false);
		chest.transform.position = new Vector3(7f, 3f, 0f);
		MapDynamicIcon dynamicIcon = chest.AddComponent<MapDynamicIcon>();
		// The icon starts as an inactive child of the chest and gets moved under the map on
		// activation.
		dynamicIcon._icon = JobScene.Go("ChestIcon", chest, false);
		dynamicIcon._icon.transform.localPosition = new Vector3(1f, 1f, -2f);
		dynamicIcon._destroyIcon = JobScene.Go("Opened", null, false);
		chest.SetActive(true);
		Assert.Same(_map.transform, dynamicIcon._icon.transform.parent);
		// Worked number: the icon's local offset (1, 1, -2) would put it at (8, 4, -2), but it
		// lands at the chest's x and y of (7, 3) and keeps only the offset's z of -2.
		Assert.Equal(new Vector3(7f, 3f, -2f), dynamicIcon._icon.transform.position);
		Assert.True(dynamicIcon._icon.activeSelf);
		// The icon was already set up when the chest was activated, so a second setup call returns
		// false.
		Assert.False(dynamicIcon.SetupMapIcon());

		Object.Destroy(chest);
		Run(1);
		// Destroying the chest shows _destroyIcon one frame later as a mark where it was.
		Assert.True(dynamicIcon._destroyIcon.activeSelf);
	}

	[Fact]
	public void ConnectionsWithinRangeRevealEachOther()
	{
		// Each toggle checks within 3 units and starts with its arrow hidden.
		MapConnectionToggle Connection(Vector3 position)
		{
			GameObject go = JobScene.Go("Connection", null, false);
			go.transform.position = position;
			MapConnectionToggle toggle = go.AddComponent<MapConnectionToggle>();
			toggle._checkRange = 3f;
			toggle._objectToToggle = JobScene.Go("Arrow", null, false);
			go.SetActive(true);
			return toggle;
		}
		// Worked numbers: far is 3.1 from a, just past the 3-unit range, so neither reveals the
		// other.
		MapConnectionToggle a = Connection(Vector3.zero), far = Connection(new Vector3(3.1f, 0f, 0f));
		Assert.False(a._objectToToggle.activeSelf || far._objectToToggle.activeSelf);
		// near is exactly 3 from a, so the range includes its edge; it is about 4.31 from far, so
		// far stays hidden.
		MapConnectionToggle near = Connection(new Vector3(0f, 3f, 0f));
		Assert.True(a._objectToToggle.activeSelf && near._objectToToggle.activeSelf);
		Assert.False(far._objectToToggle.activeSelf);
	}

	[Fact]
	public void ThePlayerMarkerSticksToTheScreenEdgeWhenThePlayerIsOutOfSight()
	{
		JobScene.Player(Vector3.zero);
		TextTests.Camera("MainCamera");
		TextTests.Camera("UICamera");
		// The marker option lives in the shared save options, so its value is kept here and put
		// back in finally for the other tests.
		MarkerState marker = SaveManager.GetInstance().saveOptions.markerState;
		SaveManager.GetInstance().saveOptions.markerState = MarkerState.ALWAYS_ON;
		try
		{
			GameObject go = JobScene.Go("PlayerMarker", null, false);
			PlayerPointer pointer = go.AddComponent<PlayerPointer>();
			pointer._pointer = JobScene.Go("Arrow", go);
			pointer._pointerDistance = JobScene.Go("Distance", go);
			tk2dSprite arrow = pointer._pointer.AddComponent<tk2dSprite>();
			go.SetActive(true);
			Run(30);
			Assert.True(pointer._pointer.activeSelf);
			Assert.Equal(Vector3.zero, go.transform.position);
			Assert.Equal(1f, arrow.color.a);

			// The view is 19.2 by 10.8, so its half-width is 9.6: a player at x = 40 is pinned to
			// x = 9.6 with the arrow turned 90 degrees.
			JobScene.MovePlayer(new Vector2(40f, 0f)); // off the 19.2 x 10.8 view
			Run(30);
			Assert.Equal(9.6f, go.transform.position.x, 3);
			Assert.Equal(90f, go.transform.rotation.eulerAngles.z, 3);
			Assert.Equal(1f, arrow.color.a);

			// The arrow's sorting layer follows the big-map flag at once, with no frame step
			// needed.
			GameUtil.AddTempFlag(GameFlag.TEMP_ENABLE_BIG_MAP);
			Assert.Equal("Default", arrow.CachedRenderer.sortingLayerName);
			GameUtil.RemoveTempFlag(GameFlag.TEMP_ENABLE_BIG_MAP);
			Assert.Equal("Foreground_Front", arrow.CachedRenderer.sortingLayerName);
			SaveManager.GetInstance().saveOptions.markerState = MarkerState.OFF;
			Run(1);
			Assert.False(pointer._pointer.activeSelf);
		}
		finally { SaveManager.GetInstance().saveOptions.markerState = marker; }
	}
}
