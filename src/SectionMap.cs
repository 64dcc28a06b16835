/*
 * Builds and maintains the in-game map from the rooms reported by GenerationCoordinator. Each
 * visible RoomDefinition gets an instantiated template, its icons and connection markers, tracked
 * in _mapRooms (map object to room) and _mapRoomsList. The map regenerates on Start, on generation
 * changes and when a level becomes ready; the "StartMenu" level is skipped and instead marks a
 * full reset. Each Update reveals and discovers the rooms the player stands in, pans while the big
 * map is open and toggles the big map on "ShowMap". GetPermanentIcon lets components such as
 * MapPointer find always-visible icons.
 */
using UnityEngine;
using System.Collections.Generic;

public class SectionMap : MonoBehaviour
{
    public GameObject _roomTemplate;
    public GameObject _permanentRoomTemplate;
    public GameObject _sectionTemplate;
    public GameObject _endlessHordeSectionTemplate;
    public GameObject _permanentConnectionTemplate;
    public GameObject _connectionTemplate;
    public GameObject _sectionConnectionTemplate;
    public GameObject _roomHolder;
    public GameObject _generatedRoomHolder;
    public tk2dCamera _mapCamera;

    public float _bigMapMovementSpeed = 5f;
    public float _resizeMinTime = 0.15f;

    /// <summary>
    /// Both collections hold the same map objects; the list gives indexed iteration. CleanupMap and
    /// GenerateMapInternal edit them together.
    /// </summary>
    Dictionary<GameObject, RoomDefinition> _mapRooms = new Dictionary<GameObject, RoomDefinition>();
    List<GameObject> _mapRoomsList = new List<GameObject>();

    /// <summary>
    /// Maps a map room to its first always-visible icon; later always-visible icons are parented
    /// under that one.
    /// </summary>
    Dictionary<GameObject, GameObject> _permanentIcons = new Dictionary<GameObject, GameObject>();

    bool _isBigMap;
    Vector3 _mapScalerInitialScale;
    tk2dCameraAnchor _anchor;
    bool _hasMap;
    /// <summary>
    /// When true, CleanupMap removes every map room and GenerateMapInternal re-adds every eligible
    /// room.
    /// </summary>
    bool _resetMap;
    float _lastResizeTime;
    FollowObjectMovement _mapFollower;

    void Awake()
    {
        // Registers this map as GameUtil.GameMap, which MapPointer queries for icons.
        GameUtil.GameMap = this;
        _mapFollower = _mapCamera.GetComponent<FollowObjectMovement>();
        _mapCamera.ScreenCamera.transparencySortMode = TransparencySortMode.Default;
    }

    // Use this for initialization
    void Start()
    {
        _anchor = GetComponent<tk2dCameraAnchor>();
        GenerationCoordinator.GetInstance().GenerationChanged += GenerateMap;
        LevelLoader.GetInstance().LevelReady += LevelChanged;

        GenerateMap();
    }

    void OnDestroy()
    {
        GenerationCoordinator.GetInstance().GenerationChanged -= GenerateMap;
        LevelLoader.GetInstance().LevelReady -= LevelChanged;
    }

    public void LevelChanged()
    {
        // Re-enables the input that Update disabled when the big map was opened.
        if (_isBigMap)
        {
            GameUtil.Input.enabled = true;
            _isBigMap = false;
        }
        GenerateMap();
    }


    public void GenerateMap()
    {
        if (LevelLoader.GetInstance().CurrentLevel != null)
        {
            // With no current level nothing happens; on "StartMenu" only the reset flag is set, so
            // the next real level rebuilds from scratch.
            if (LevelLoader.GetInstance().CurrentLevel.levelName != "StartMenu")
            {   
                GenerateMapInternal(true);
                // The reset flag is cleared only after GenerateMapInternal has used it.
                _resetMap = false;
            }
            else
            {
                _resetMap = true;
            }
        }
    }

    public void DeleteMapReferences()
    {
        // Setting the flag first makes CleanupMap destroy every live map object and icon before
        // the collections are emptied.
        _resetMap = true;
        CleanupMap();
        _mapRooms.Clear();
        _mapRoomsList.Clear();
        _permanentIcons.Clear();
    }

    void CleanupMap()
    {
        List<GameObject> toRemove = new List<GameObject>();
        // Removals are collected first because the dictionary can't change during enumeration.
        // Keys whose objects are already destroyed are skipped and stay until DeleteMapReferences.
        foreach (GameObject room in _mapRooms.Keys)
        {
            if (room != null)
            {
                // Removes the room on reset, when its room left the generation, or when that room
                // is cached.
                if (_resetMap || !GenerationCoordinator.GetInstance().generationRooms.Contains(_mapRooms[room]) || _mapRooms[room].isCached)
                {
                    toRemove.Add(room);
                }
            }
        }

        foreach (GameObject room in toRemove)
        {
            if (_permanentIcons.ContainsKey(room))
            {
                Destroy(_permanentIcons[room]);
                _permanentIcons.Remove(room);
            }

            _mapRooms.Remove(room);
            _mapRoomsList.Remove(room);
            Destroy(room);
        }
    }

    void GenerateMapInternal(bool cleanupMap)
    {
        _hasMap = true;

        // Rooms are picked before cleanup. An eligible room is non-null, not cached and visible on
        // the map, and is either a game room or has MapInfo that is permanent or has icons. On
        // reset, mapped rooms are re-added because cleanup is about to destroy them.
        List<RoomDefinition> toAdd = new List<RoomDefinition>();
        List<GameObject> toActivate = new List<GameObject>();
        foreach (RoomDefinition room in GenerationCoordinator.GetInstance().generationRooms)
        {
            if (room != null && !room.isCached && room.IsVisibleOnMap)
            {
                if (room.isGameRoom || (room.mapInfo != null && (room.mapInfo._isPermanentRoom || room.mapInfo._icons.Length > 0)))
                {
                    if (_resetMap || !_mapRooms.ContainsValue(room))
                    {
                        toAdd.Add(room);
                    }
                }
            }
        }

        if (cleanupMap || _resetMap)
        {
            CleanupMap();
        }

        foreach (RoomDefinition room in toAdd)
        {
            // Template choice: no MapInfo uses the room template; a non-game room uses the section
            // or endless-horde template; a permanent game room uses the permanent or endless-horde
            // template; any other game room keeps the room template.
            GameObject template = _roomTemplate;
            if (room.mapInfo != null)
            {
                if (!room.isGameRoom)
                {
                    if (room.mapInfo._isEndlessHorde)
                    {
                        template = _endlessHordeSectionTemplate;
                    }
                    else
                    {
                        template = _sectionTemplate;
                    }                    
                }
                else if (room.mapInfo._isPermanentRoom)
                {
                    if (room.mapInfo._isEndlessHorde)
                    {
                        template = _endlessHordeSectionTemplate;
                    }
                    else
                    {
                        template = _permanentRoomTemplate;
                    }
                }
            }

            GameObject newRoom = Instantiate(template) as GameObject;
            _mapRooms.Add(newRoom, room);
            _mapRoomsList.Add(newRoom);
            // Only plain room-template objects go under _generatedRoomHolder.
            newRoom.transform.parent = template == _roomTemplate ? _generatedRoomHolder.transform : _roomHolder.transform;
            // Example: an 8x4 room gets scale 9x5. Its local position copies the room's world
            // position.
            newRoom.transform.localScale = new Vector3(room._roomWidth + 1f, room._roomHeight + 1f, 1f);
            newRoom.transform.localPosition = room.transform.position;

            Renderer roomRenderer = newRoom.GetComponent<Renderer>();
            if (roomRenderer != null)
            {
                // A property block passes width and height without changing the shared material.
                MaterialPropertyBlock block = new MaterialPropertyBlock();
                block.SetFloat("_Width", room._roomWidth);
                block.SetFloat("_Height", room._roomHeight);
                roomRenderer.SetPropertyBlock(block);
            }

            if (room.mapInfo != null)
            {
                for (int i = 0; i < room.mapInfo._icons.Length; i++)
                {
                    MapInfo.MapIcon icon = room.mapInfo._icons[i];
                    if (icon.icon == null)
                    {
                        Debug.LogError("Error, invalid icon on " + room.mapInfo.gameObject);
                        continue;
                    }

                    // Created 0.015 toward -z from the room.
                    GameObject newIcon = GameObject.Instantiate(icon.icon, newRoom.transform.position + Vector3.back * 0.015f, newRoom.transform.rotation) as GameObject;
                    
                    SpriteRenderer roomSprite = newRoom.GetComponent<SpriteRenderer>();

                    tk2dBaseSprite[] iconParts = newIcon.GetComponentsInChildren<tk2dBaseSprite>(true);
                    foreach(tk2dBaseSprite spritePart in iconParts)
                    {
                        // Copies the room sprite's sorting layer, order and object layer to every
                        // icon part, including inactive ones.
                        spritePart.CachedRenderer.sortingLayerName = roomSprite.sortingLayerName;
                        spritePart.SortingOrder = roomSprite.sortingOrder;
                        spritePart.gameObject.layer = newRoom.layer;
                    }

                    newIcon.layer = newRoom.layer;

                    // Divides by room width and height to offset the room's scale after parenting.
                    // Example: a template at local x 2 in an 8-wide room ends at local x 0.25.
                    Vector3 iconParentScale = new Vector3(newIcon.transform.localScale.x / room._roomWidth, newIcon.transform.localScale.y / room._roomHeight, 1f);

                    newIcon.SetActive(true);
                    newIcon.transform.parent = newRoom.transform;
                    newIcon.transform.localScale = iconParentScale;

                    newIcon.transform.localPosition = new Vector3(
                        icon.icon.transform.localPosition.x / room._roomWidth,
                        icon.icon.transform.localPosition.y / room._roomHeight,
                        newIcon.transform.localPosition.z);

                    if (icon.alwaysVisible)
                    {
                        // Always-visible icons move to the room's holder, so hiding the room
                        // object does not hide them.
                        newIcon.transform.parent = newRoom.transform.parent;
                        // Only one always-visible icon per room is stored; further ones are
                        // parented to it so they are destroyed along with it.
                        if (_permanentIcons.ContainsKey(newRoom))
                        {
                            newIcon.transform.parent = _permanentIcons[newRoom].transform;
                        }
                        else
                        {
                            _permanentIcons.Add(newRoom, newIcon);
                        }
                        toActivate.Add(newIcon);
                    }
                }
            }

            foreach (RoomConnection connection in room._connections)
            {
                // Skips a connection if its blocker exists and is active, or if it is flagged
                // INVISIBLE_CONNECTION.
                if (connection.optionalBlocker != null && connection.optionalBlocker.activeSelf || connection.mapRequiredFlag == GameFlag.INVISIBLE_CONNECTION)
                {
                    continue;
                }

                bool isPermanent = false;
                if (room.mapInfo != null && room.isGameRoom && room.mapInfo._isPermanentRoom)
                {
                    isPermanent = true;
                }

                GameObject newConnection = Instantiate(isPermanent ? _permanentConnectionTemplate : room.isGameRoom ? _connectionTemplate : _sectionConnectionTemplate) as GameObject;
                newConnection.SetActive(true);
                newConnection.transform.parent = _roomHolder.transform;
                // Turns the connection rectangle into its center relative to the room. Example: an
                // 8x4 room at (10,0) with a connection at (8,1) of size (0,2) gives (14,-1,-0.02),
                // then (14,0,-0.02) after the next line, which is the room's right edge.
                newConnection.transform.localPosition = (Vector3)connection.connection.position + newRoom.transform.localPosition - new Vector3(room._roomWidth * 0.5f, room._roomHeight * 0.5f, 0.02f);
                newConnection.transform.localPosition += new Vector3(connection.connection.size.x * 0.5f, connection.connection.size.y * 0.5f, 0f);
                // Reparenting keeps the world position. Multiplying by the signs of the room's
                // lossyScale then mirrors it for flipped rooms.
                newConnection.transform.parent = newRoom.transform;
                Vector3 localPos = newConnection.transform.localPosition;
                localPos.Scale(new Vector3(Mathf.Sign(room.transform.lossyScale.x), Mathf.Sign(room.transform.lossyScale.y), 1f));
                newConnection.transform.localPosition = localPos;

                if (connection.mapRequiredFlag != GameFlag.NONE)
                {
                    MapConnectionToggle toggle = newConnection.GetComponent<MapConnectionToggle>();
                    if (toggle != null)
                    {
                        // Connections with a required flag pass it to their toggle, if the
                        // template has one.
                        toggle.connectionBlockerFlag = connection.mapRequiredFlag;
                    }
                }
            }

            if (room.mapInfo != null && room.mapInfo._isPermanentRoom)
            {
                if (room.isGameRoom)
                {
                    // Permanent game rooms move slightly toward -z and permanent sections 0.05
                    // toward +z, then the per-room offset applies, which separates the depths of
                    // overlapping map objects.
                    newRoom.transform.position -= Vector3.forward * 0.001f;
                }
                else
                {
                    newRoom.transform.position += Vector3.forward * 0.05f;
                }
                newRoom.transform.position += Vector3.forward * room.mapInfo._permanentRoomZOffset;
            }

            // Rooms start hidden unless MapInfo reports them discovered; UpdateRoomsStatus reveals
            // the others when the player enters them.
            newRoom.SetActive(false);

            if (room.mapInfo != null && room.mapInfo.IsRoomDiscovered())
            {
                newRoom.SetActive(true);
            }

            toActivate.Add(newRoom);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!_hasMap)
        {
            return;
        }

        UpdateRoomsStatus();

        if (_isBigMap)
        {
            Vector2 toJump = Vector2.zero;

            // Sums the movement and map axes; normalizing makes combined or diagonal input pan at
            // _bigMapMovementSpeed units per second.
            toJump += GameUtil.Input.GetInputDirection(true, 0.2f, "Horizontal", "Vertical", false);
            toJump += GameUtil.Input.GetInputDirection(true, 0.2f, "MapHorizontal", "MapVertical", false);
            if (toJump != Vector2.zero)
            {
                _mapFollower._targetOffset += toJump.normalized * _bigMapMovementSpeed * Time.deltaTime;
            }
        }
        else
        {
            // A max step of 1000 snaps any smaller offset straight back to zero.
            _mapFollower._targetOffset = Vector2.MoveTowards(_mapFollower._targetOffset, Vector2.zero, 1000f);
        }

        // _resizeMinTime debounces: after the map opens or closes, the opposite change waits at
        // least that long (0.15 s by default).
        if (Time.time - _lastResizeTime >= _resizeMinTime)
        {
            if (!_isBigMap && GameUtil.Input.GetButton("ShowMap"))
            {
                GameUtil.Input.enabled = false;
                _isBigMap = true;
                // Input is disabled while the big map is open, and the temporary flag marks the
                // open state.
                GameUtil.AddTempFlag(GameFlag.TEMP_ENABLE_BIG_MAP);
                _lastResizeTime = Time.time;
            }
            else if (_isBigMap && !GameUtil.Input.GetButton("ShowMap", true))
            {
                GameUtil.Input.enabled = true;
                _isBigMap = false;
                GameUtil.RemoveTempFlag(GameFlag.TEMP_ENABLE_BIG_MAP);
                _lastResizeTime = Time.time;
            }
        }

    }

    void UpdateRoomsStatus()
    {

        Vector2 playerPos = GameUtil.PlayerObject.transform.position;
        GameObject room = null;
        RoomDefinition roomDef = null;

        int count = _mapRoomsList.Count;
        for (int m = 0; m < count; m++)
        {
            room = _mapRoomsList[m];
            roomDef = _mapRooms[room];
            if (roomDef == null || roomDef.gameObject == null)
            {
                continue;
            }

            // The player is inside when twice the offset from the room center is below the width
            // and height. Example: an 8-wide room centered at x 10 holds the player at x 13.9
            // (7.8) but not at x 14 (8).
            float subtractX = Mathf.Abs((playerPos.x - roomDef.transform.position.x) * 2f);
            float subtractY = Mathf.Abs((playerPos.y - roomDef.transform.position.y) * 2f);
            if (subtractX < roomDef._roomWidth && subtractY < roomDef._roomHeight)
            {
                room.SetActive(true);

                if (roomDef.mapInfo != null)
                {
                    roomDef.mapInfo.DiscoverRoom();

					// A one-time scan that activates the map objects of the linked rooms;
					// discoverOnDiscoveryDone stops it from repeating.
					if ( roomDef.mapInfo.discoverOnDiscoveryDone == false && roomDef.mapInfo._discoverOnDiscovery.Count > 0 ) {
						roomDef.mapInfo.discoverOnDiscoveryDone = true;
						count = _mapRoomsList.Count;
						for ( int i = 0; i < count; i++ ) {
							GameObject otherRoom = _mapRoomsList[i];
							if ( otherRoom != null && _mapRooms != null ){
								RoomDefinition otherRoomDef = _mapRooms[otherRoom];
								if ( otherRoomDef != null ){
									MapInfo mapInfo = otherRoomDef.GetComponent<MapInfo>();
									if ( mapInfo != null && roomDef.mapInfo._discoverOnDiscovery.Contains( mapInfo ) ) {
										otherRoom.SetActive( true );
									}
								}
							}
						}
					}
                }
            }
        }
    }

    /// <summary>
    /// Counts sprites named spriteName across all permanent icons and their children, in dictionary
    /// order. It returns the zero-based index-th match, so index 1 gives the second match, or null
    /// if there are fewer matches.
    /// </summary>
    public tk2dBaseSprite GetPermanentIcon(string spriteName, int index)
    {
        int currentIndex = -1;
        foreach (GameObject icon in _permanentIcons.Values)
        {
            if (icon != null)
            {
                tk2dBaseSprite[] sprites = icon.GetComponentsInChildren<tk2dBaseSprite>();
                if (sprites != null)
                {
                    foreach (tk2dBaseSprite sprite in sprites)
                    {
                        if (sprite != null && sprite.CurrentSprite.name == spriteName)
                        {
                            currentIndex++;
                            if (currentIndex == index)
                            {
                                return sprite;
                            }
                        }
                    }
                }
            }
        }

        return null;
    }
}
