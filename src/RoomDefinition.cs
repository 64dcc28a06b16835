/*
 * Describes one placeable room: its size, its doorway connections, its rewards and its special
 * type tags. In the editor, Generate measures the room from its colliders and raycasts along the
 * four edges to find openings as grid-snapped rectangles. At run time a room registers with
 * GenerationCoordinator in Awake unless it is a scene header. In Start it switches itself on and
 * off by distance to the player. PrepareRoom filters connections and optional rewards by
 * generation flags. Save export and import record open connections and active optional rewards by
 * list index, so both sides need the same list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RoomDefinition : MonoBehaviour
{
	public bool _isUnique;

	public bool _isRequired;

	[Tooltip("Rooms that gives a big reward. Perks, guns, arena, etc.")]
	public List<SpecialRoomType> _specialRoomTypes = new List<SpecialRoomType>();

	[Tooltip("Rooms that can be placed many time in a row without issues.")]
	public bool _isFillerRoom;

	public bool _isCombatRoom = true;

	public float _roomProbabilityModifier = 1f;

	public int _maxConnectionsPerSide = -1;

	public int _maxConnectionTotal = -1;

	public int _minConnectionTotal;

	private const float GENERATION_SAFETY_OFFSET = 10000f;

	[HideInInspector]
	public float _roomWidth;

	[HideInInspector]
	public float _roomHeight;

	[HideInInspector]
	public List<RoomConnection> _connections = new List<RoomConnection>();

	[SerializeField]
	[HideInInspector]
	public string _roomBundle;

	[SerializeField]
	[HideInInspector]
	public string _roomName;

	[HideInInspector]
	public bool _hideOutline;

	[HideInInspector]
	public Color _outlineColor = Color.gray;

	private List<RoomConnection> _initialConnections;

	private Bounds _roomBounds;

	private Vector3 _initialPosition;

	private bool _isConnection;

	private GameObject _roomConnectorsHolder;

	private int _isGenerator;

	private bool _isInitialized;

	private List<BaseReward> _rewards;

	private List<OptionalReward> _optionalRewards;

	private MapInfo _mapInfo;

	private bool _hasMapInfo = true;

	private bool _hasRegisteredToWorldRoomList;

	private HashSet<int> _specialRoomTypeHash;

	[SerializeField]
	[HideInInspector]
	private string _isHeaderOfScene;

	[SerializeField]
	[HideInInspector]
	private GameObject _mapObject;

	[SerializeField]
	[HideInInspector]
	private GameObject _optionalConnectionsObject;

	private bool _isCheckingDistance;

	private string _connectionLabel = string.Empty;

	private Vector2 _adjustedScaling = Vector2.one;

	/// <summary>
	/// Fewer than two connections means at most one way in, so the room cannot lead anywhere
	/// further.
	/// </summary>
	public bool isDeadEnd
	{
		get
		{
			return _connections.Count < 2;
		}
	}

	public bool isConnection
	{
		get
		{
			return _isConnection;
		}
	}

	/// <summary>
	/// _isGenerator caches the SectionGenerator lookup as 0 = not yet checked, 1 = has one, 2 = has
	/// none. Only rooms without a generator, that are not connectors and are not ROOM_INVISIBLE
	/// count as game rooms.
	/// </summary>
	public bool isGameRoom
	{
		get
		{
			if (_isGenerator == 0)
			{
				_isGenerator = ((!(GetComponent<SectionGenerator>() != null)) ? 2 : 1);
			}
			return !isConnection && _isGenerator == 2 && !IsSpecialRoomType(SpecialRoomType.ROOM_INVISIBLE);
		}
	}

	public bool IsVisibleOnMap
	{
		get
		{
			return !IsSpecialRoomType(SpecialRoomType.ROOM_INVISIBLE_ON_MAP);
		}
	}

	/// <summary>
	/// True when the room sits under a different root object that is inactive in the hierarchy.
	/// </summary>
	public bool isCached
	{
		get
		{
			return base.transform.root != base.transform && !base.transform.root.gameObject.activeInHierarchy;
		}
	}

	public string connectionLabel
	{
		get
		{
			return _connectionLabel;
		}
	}

	public string headerOfScene
	{
		get
		{
			return _isHeaderOfScene;
		}
	}

	public List<BaseReward> rewards
	{
		get
		{
			if (_rewards == null)
			{
				CalculateRoomRewards();
			}
			return _rewards;
		}
	}

	public List<OptionalReward> optionalRewards
	{
		get
		{
			if (_optionalRewards == null)
			{
				CalculateRoomRewards();
			}
			return _optionalRewards;
		}
	}

	/// <summary>
	/// Looks the component up once; if it is missing, _hasMapInfo is cleared so later calls skip
	/// GetComponent and return null directly.
	/// </summary>
	public MapInfo mapInfo
	{
		get
		{
			if (_hasMapInfo && _mapInfo == null)
			{
				_mapInfo = GetComponent<MapInfo>();
			}
			if (_mapInfo == null)
			{
				_hasMapInfo = false;
			}
			return _mapInfo;
		}
	}

	private void OnValidate()
	{
		if (_mapObject != null)
		{
			_mapObject.tag = "EditorOnly";
		}
	}

	private void Awake()
	{
		RegisterToWorldList();
	}

	/// <summary>
	/// Runs at most once per instance. Rooms with a non-empty header scene path are never added to
	/// the coordinator's list.
	/// </summary>
	public void RegisterToWorldList()
	{
		if (!_hasRegisteredToWorldRoomList)
		{
			_hasRegisteredToWorldRoomList = true;
			if (_isHeaderOfScene == null || _isHeaderOfScene == string.Empty || _isHeaderOfScene == string.Empty)
			{
				GenerationCoordinator.GetInstance().AddRoomDefinition(this);
			}
		}
	}

	private void RemoveHighlights()
	{
		string levelName = LevelLoader.GetInstance().CurrentLevel.levelName;
		if (!(levelName == "R4_Prototype") && !(levelName == "R4_N_Boss") && !(levelName == "R4_E_Boss"))
		{
			List<tk2dBaseSprite> source = GetComponentsInChildren<tk2dBaseSprite>(true).ToList();
			source = source.Where((tk2dBaseSprite s) => s.gameObject.name.Contains("_HL")).ToList();
			foreach (tk2dBaseSprite item in source)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}
	}

	private void Start()
	{
		Initialize();
	}

	/// <summary>
	/// Runs once. For non-header rooms it starts distance culling. For each connection whose
	/// optional blocker exists but is switched off, it destroys the blocker's children while
	/// keeping the blocker object itself.
	/// </summary>
	public void Initialize()
	{
		if (!_isInitialized)
		{
			if (_isHeaderOfScene == null || _isHeaderOfScene == string.Empty || _isHeaderOfScene == string.Empty)
			{
				StartDistanceDisable();
				foreach (RoomConnection connection in _connections)
				{
					if ((bool)connection.optionalBlocker && !connection.optionalBlocker.activeSelf)
					{
						for (int i = 0; i < connection.optionalBlocker.transform.childCount; i++)
						{
							GameObject gameObject = connection.optionalBlocker.transform.GetChild(i).gameObject;
							if ((bool)gameObject)
							{
								UnityEngine.Object.Destroy(gameObject);
							}
						}
					}
				}
			}
			_isInitialized = true;
		}
	}

	/// <summary>
	/// Only game rooms without ROOM_NEVER_DISABLED are culled. The bounds are centred on the
	/// transform and sized by the stored width and height. The room is deactivated at once and
	/// CheckDistance polls every 0.1 s, with a random first delay under 0.1 s so many rooms do not
	/// poll on the same frame.
	/// </summary>
	public void StartDistanceDisable()
	{
		if (!_isCheckingDistance)
		{
			if (isGameRoom && !IsSpecialRoomType(SpecialRoomType.ROOM_NEVER_DISABLED))
			{
				_roomBounds = new Bounds(base.transform.position, new Vector3(_roomWidth, _roomHeight, 1f));
				InvokeRepeating("CheckDistance", UnityEngine.Random.value * 0.1f, 0.1f);
				base.gameObject.SetActive(false);
			}
			_isCheckingDistance = true;
		}
	}

	private void CheckDistance()
	{
		// The thresholds are squared because SqrDistance is squared: 4900 is 70 units and 10000 is
		// 100 units. Example: a player 80 units outside the bounds gives 6400, so a normal room
		// turns off while a ROOM_FARTHER_DESPAWN room stays on.
		float num = (!IsSpecialRoomType(SpecialRoomType.ROOM_FARTHER_DESPAWN)) ? 4900f : 10000f;
		if (_roomBounds.SqrDistance(GameUtil.PlayerObject.transform.position) < num)
		{
			base.gameObject.SetActive(true);
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		GenerationCoordinator.GetInstance().RemoveRoomDefinition(this);
		_hasRegisteredToWorldRoomList = true;
	}

	public void SetRoomPath(string bundle, string room)
	{
		_roomBundle = bundle;
		_roomName = room;
	}

	public void SetRoomPath(RoomDefinition room)
	{
		_roomBundle = room._roomBundle;
		_roomName = room._roomName;
	}

	public bool HasSameRoomPath(string bundle, string room)
	{
		return _roomBundle == bundle && _roomName == room;
	}

	/// <summary>
	/// The first call with flags snapshots the full connection list; later calls restore from that
	/// snapshot before filtering, so removals never pile up across preparations. Connections with a
	/// non-zero requiredFlag survive only if that flag appears in generationFlags. Rewards are then
	/// recollected with the same flags.
	/// </summary>
	public void PrepareRoom(List<GenerationFlagAndOdd> generationFlags = null)
	{
		SectionGenerator component = GetComponent<SectionGenerator>();
		if (component != null)
		{
			component.ClearGeneratedContent();
		}
		if (generationFlags != null)
		{
			if (_initialConnections == null)
			{
				_initialConnections = new List<RoomConnection>(_connections);
			}
			else
			{
				_connections = new List<RoomConnection>(_initialConnections);
			}
			_connections.RemoveAll((RoomConnection p) => p.requiredFlag != 0 && generationFlags.Find((GenerationFlagAndOdd flagAndOdd) => flagAndOdd.flag == p.requiredFlag) == null);
		}
		CalculateRoomRewards(generationFlags);
	}

	public void PrepareHeader(string scenePath, RoomDefinition originalDefinition)
	{
		foreach (RoomConnection connection in _connections)
		{
			if ((bool)connection.optionalBlocker)
			{
				GameObject gameObject = new GameObject();
				gameObject.name = connection.optionalBlocker.name;
				gameObject.transform.parent = base.transform;
				connection.optionalBlocker = gameObject;
			}
		}
		BaseReward[] componentsInChildren = originalDefinition.GetComponentsInChildren<BaseReward>(true);
		foreach (BaseReward baseReward in componentsInChildren)
		{
			if (!(baseReward is OptionalReward))
			{
				BaseReward component = GameUtil.CreateGameObject<BaseReward>(base.transform, "BaseReward");
			}
		}
		OptionalReward[] componentsInChildren2 = originalDefinition.GetComponentsInChildren<OptionalReward>(true);
		foreach (OptionalReward optionalReward in componentsInChildren2)
		{
			OptionalReward component2 = GameUtil.CreateGameObject<OptionalReward>(base.transform, "OptionalReward");
			component2._requiredFlag = optionalReward._requiredFlag;
		}
		base.transform.localScale = originalDefinition.transform.localScale;
		_isHeaderOfScene = scenePath;
	}

	public RoomStateSave ExportRoomSaveState()
	{
		RoomStateSave roomStateSave = new RoomStateSave();
		roomStateSave.roomName = _roomName;
		roomStateSave.roomBundle = _roomBundle;
		roomStateSave.x = base.transform.position.x;
		roomStateSave.y = base.transform.position.y;
		roomStateSave.z = base.transform.position.z;
		roomStateSave.sx = base.transform.localScale.x;
		roomStateSave.sy = base.transform.localScale.y;
		for (int i = 0; i < _connections.Count; i++)
		{
			// A connection counts as open when it has no blocker or its blocker is inactive; its
			// index is saved.
			if (_connections[i].optionalBlocker == null || (_connections[i].optionalBlocker != null && !_connections[i].optionalBlocker.activeSelf))
			{
				roomStateSave.activeConnections.Add(i);
			}
		}
		for (int j = 0; j < optionalRewards.Count; j++)
		{
			if (optionalRewards[j].IsRewardActive())
			{
				roomStateSave.activeOptionalRewards.Add(j);
			}
		}
		return roomStateSave;
	}

	/// <summary>
	/// Mirrors ExportRoomSaveState by index: a blocker is turned off if its index was saved as open
	/// and on otherwise. Connections without blockers are left alone, and the z scale is always set
	/// to 1.
	/// </summary>
	public void ImportRoomSaveState(RoomStateSave saveState)
	{
		_roomName = saveState.roomName;
		_roomBundle = saveState.roomBundle;
		base.transform.position = new Vector3(saveState.x, saveState.y, saveState.z);
		base.transform.localScale = new Vector3(saveState.sx, saveState.sy, 1f);
		for (int i = 0; i < _connections.Count; i++)
		{
			if (_connections[i].optionalBlocker != null)
			{
				if (saveState.activeConnections.Contains(i))
				{
					_connections[i].optionalBlocker.SetActive(false);
				}
				else
				{
					_connections[i].optionalBlocker.SetActive(true);
				}
			}
		}
		for (int j = 0; j < optionalRewards.Count; j++)
		{
			if (saveState.activeOptionalRewards.Contains(j))
			{
				optionalRewards[j].ActivateReward(true);
			}
			else
			{
				optionalRewards[j].ActivateReward(false);
			}
		}
	}

	/// <summary>
	/// The hash set is built from _specialRoomTypes on the first call only, so later edits to that
	/// list are not seen by this method.
	/// </summary>
	public bool IsSpecialRoomType(SpecialRoomType type)
	{
		if (_specialRoomTypeHash == null)
		{
			_specialRoomTypeHash = new HashSet<int>();
			for (int i = 0; i < _specialRoomTypes.Count; i++)
			{
				_specialRoomTypeHash.Add((int)_specialRoomTypes[i]);
			}
		}
		return _specialRoomTypeHash.Contains((int)type);
	}

	/// <summary>
	/// Collects rewards from all children, inactive ones included; optional rewards appear in both
	/// lists because OptionalReward is a BaseReward. With flags given, every optional reward is
	/// first deactivated. Those whose non-zero required flag is absent from the flags are then
	/// dropped from both lists.
	/// </summary>
	private void CalculateRoomRewards(List<GenerationFlagAndOdd> generationFlags = null)
	{
		_rewards = new List<BaseReward>(GetComponentsInChildren<BaseReward>(true));
		_optionalRewards = new List<OptionalReward>(GetComponentsInChildren<OptionalReward>(true));
		if (generationFlags != null && _isHeaderOfScene != string.Empty && _isHeaderOfScene != string.Empty)
		{
			foreach (OptionalReward optionalReward in _optionalRewards)
			{
				optionalReward.ActivateReward(false);
			}
			List<OptionalReward> list = _optionalRewards.FindAll((OptionalReward p) => p._requiredFlag != 0 && generationFlags.Find((GenerationFlagAndOdd flagAndOdd) => flagAndOdd.flag == p._requiredFlag) == null);
			foreach (OptionalReward item in list)
			{
				item.ActivateReward(false);
				_optionalRewards.Remove(item);
				_rewards.Remove(item);
			}
		}
	}

	/// <summary>
	/// Applies the reciprocal of the accumulated scale. Example: after AdjustForScale((-1, 2)),
	/// _adjustedScaling is (-1, 2), so this applies (-1, 0.5) and brings it back to (1, 1).
	/// </summary>
	public void RemoveAdjustedScaling()
	{
		AdjustForScale(new Vector2(1f / _adjustedScaling.x, 1f / _adjustedScaling.y));
	}

	/// <summary>
	/// Rescales the room size and every connection rect in place and records the factor in
	/// _adjustedScaling. A negative axis mirrors the room and swaps the matching pair of
	/// directions.
	/// </summary>
	public void AdjustForScale(Vector2 scale)
	{
		if (!(scale == Vector2.one))
		{
			_adjustedScaling.Scale(scale);
			_roomWidth *= Mathf.Abs(scale.x);
			_roomHeight *= Mathf.Abs(scale.y);
			foreach (RoomConnection connection in _connections)
			{
				Vector2 size = new Vector2(Mathf.Abs(connection.connection.width * scale.x), Mathf.Abs(connection.connection.height * scale.y));
				// When mirrored, the offset is measured from the far side using the already scaled
				// room size and the old connection size. Example: room width 20, scale x -1,
				// connection at x 0 with width 4 gives |0 - (20 - 4)| = 16.
				Vector2 position = new Vector2(Mathf.Abs(connection.connection.x * Mathf.Abs(scale.x) - ((!(scale.x < 0f)) ? 0f : (_roomWidth - connection.connection.width))), Mathf.Abs(connection.connection.y * Mathf.Abs(scale.y) - ((!(scale.y < 0f)) ? 0f : (_roomHeight - connection.connection.height))));
				connection.connection = new Rect(position, size);
				if (scale.x < 0f)
				{
					if (connection.direction == RoomConnectionDirection.CONNECTION_LEFT)
					{
						connection.direction = RoomConnectionDirection.CONNECTION_RIGHT;
					}
					else if (connection.direction == RoomConnectionDirection.CONNECTION_RIGHT)
					{
						connection.direction = RoomConnectionDirection.CONNECTION_LEFT;
					}
				}
				if (scale.y < 0f)
				{
					if (connection.direction == RoomConnectionDirection.CONNECTION_UP)
					{
						connection.direction = RoomConnectionDirection.CONNECTION_DOWN;
					}
					else if (connection.direction == RoomConnectionDirection.CONNECTION_DOWN)
					{
						connection.direction = RoomConnectionDirection.CONNECTION_UP;
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds one child connector room for each open connection (no blocker, or an inactive one).
	/// The holder object is created once and hidden from saving; on later calls its old connectors
	/// are destroyed immediately before rebuilding.
	/// </summary>
	public List<RoomDefinition> CreateConnectorsRoomDefinition()
	{
		if (_roomConnectorsHolder == null)
		{
			_roomConnectorsHolder = new GameObject("RoomConnectors");
			_roomConnectorsHolder.transform.parent = base.transform;
			_roomConnectorsHolder.transform.localPosition = Vector3.zero;
			_roomConnectorsHolder.hideFlags = HideFlags.HideAndDontSave;
		}
		else
		{
			RoomDefinition[] componentsInChildren = _roomConnectorsHolder.GetComponentsInChildren<RoomDefinition>();
			foreach (RoomDefinition roomDefinition in componentsInChildren)
			{
				UnityEngine.Object.DestroyImmediate(roomDefinition.gameObject);
			}
		}
		List<RoomDefinition> list = new List<RoomDefinition>();
		foreach (RoomConnection connection in _connections)
		{
			if (!(connection.optionalBlocker != null) || !connection.optionalBlocker.activeSelf)
			{
				GameObject gameObject = new GameObject("RoomConnector");
				gameObject.transform.parent = _roomConnectorsHolder.transform;
				gameObject.transform.localPosition = connection.connection.position;
				RoomDefinition roomDefinition2 = gameObject.AddComponent<RoomDefinition>();
				// A connector is the opening plus a 2-unit margin in each axis. Left and down
				// connectors are shifted 2 units outward with their rect offset 2 units inward, so
				// the margin lies outside the room. Others keep their rect at the origin.
				roomDefinition2._roomWidth = connection.connection.size.x + 2f;
				roomDefinition2._roomHeight = connection.connection.size.y + 2f;
				Rect connection2 = new Rect(connection.connection);
				if (connection.direction == RoomConnectionDirection.CONNECTION_LEFT)
				{
					connection2.position = Vector2.right * 2f;
					gameObject.transform.localPosition += Vector3.left * 2f;
				}
				else if (connection.direction == RoomConnectionDirection.CONNECTION_DOWN)
				{
					connection2.position = Vector2.up * 2f;
					gameObject.transform.localPosition += Vector3.down * 2f;
				}
				else
				{
					connection2.position = Vector2.zero;
				}
				// The connector exposes a single connection facing the matching direction, and
				// _isConnection keeps it from counting as a game room.
				roomDefinition2._connections.Add(new RoomConnection(connection2, connection.matchingDirection, connection.flag));
				roomDefinition2._isConnection = true;
				roomDefinition2._connectionLabel = connection.label;
				list.Add(roomDefinition2);
			}
		}
		return list;
	}

	public void ToggleOutline(bool isActive)
	{
		if (_mapObject != null)
		{
			_mapObject.SetActive(isActive);
			_hideOutline = !isActive;
		}
	}

	public void GenerateRoomOutline()
	{
	}

	/// <summary>
	/// The room is moved so that its bounds' minimum sits at (10000, 10000), measured there, then
	/// put back. Each scan therefore runs in an area away from other geometry, and AddConnections
	/// subtracts the same 10000 to make the rects relative to the bounds' lower-left corner.
	/// </summary>
	public void Generate()
	{
		_initialPosition = base.transform.position;
		bool flag = CalculateRoomSize();
		if (flag)
		{
			Vector3 min = _roomBounds.min;
			base.transform.position = base.transform.position + new Vector3(10000f - min.x, 10000f - min.y, 0f);
			CalculateRoomSize();
			FindRoomConnections();
		}
		else
		{
			UnityEngine.Debug.LogError("Error, the room has no colliders");
		}
		base.transform.position = _initialPosition;
	}

	/// <summary>
	/// The bounds start from the first collider found, whatever its layer, and then grow to cover
	/// every layer-10 collider. Only colliders on active objects are included. Width and height are
	/// rounded to whole units, and the huge z expansion makes later Contains checks ignore depth.
	/// </summary>
	private bool CalculateRoomSize()
	{
		Collider2D[] componentsInChildren = GetComponentsInChildren<Collider2D>();
		if (componentsInChildren.Length == 0)
		{
			return false;
		}
		_roomBounds = new Bounds(componentsInChildren[0].bounds.center, componentsInChildren[0].bounds.size);
		Collider2D[] array = componentsInChildren;
		foreach (Collider2D collider2D in array)
		{
			if (collider2D.gameObject.layer == 10)
			{
				_roomBounds.Encapsulate(collider2D.bounds);
			}
		}
		_roomWidth = SnapToGrid(_roomBounds.extents.x * 2f);
		_roomHeight = SnapToGrid(_roomBounds.extents.y * 2f);
		_roomBounds.Expand(new Vector3(0f, 0f, 10000f));
		return true;
	}

	/// <summary>
	/// Scans the left, top, right and bottom edges in that order. New rects that exactly equal an
	/// old rect inherit its required flag, blocker and label, so editor settings survive a
	/// regeneration as long as an opening has not moved.
	/// </summary>
	private void FindRoomConnections()
	{
		List<RoomConnection> oldList = new List<RoomConnection>(_connections);
		_connections.Clear();
		FindDirectionalConnection(_roomBounds.min, Vector2.right, Vector2.up, _roomBounds.max.y - _roomBounds.min.y);
		FindDirectionalConnection(_roomBounds.max, Vector2.down, Vector2.left, _roomBounds.max.x - _roomBounds.min.x);
		FindDirectionalConnection(_roomBounds.max, Vector2.left, Vector2.down, _roomBounds.max.y - _roomBounds.min.y);
		FindDirectionalConnection(_roomBounds.min, Vector2.up, Vector2.right, _roomBounds.max.x - _roomBounds.min.x);
		foreach (RoomConnection newConnection in _connections)
		{
			RoomConnection roomConnection = oldList.Find((RoomConnection p) => object.Equals(p.connection, newConnection.connection));
			if (roomConnection != null)
			{
				newConnection.requiredFlag = roomConnection.requiredFlag;
				newConnection.optionalBlocker = roomConnection.optionalBlocker;
				newConnection.label = roomConnection.label;
			}
		}
	}

	/// <summary>
	/// Walks the edge one unit at a time, casting a ray inward that starts one unit outside the
	/// edge and half a unit along the scan, at the cell centre. The connection direction names the
	/// side the ray enters from; for example, a downward ray on the top edge gives CONNECTION_UP.
	/// </summary>
	private void FindDirectionalConnection(Vector2 rayStart, Vector2 rayDirection, Vector2 scanDirection, float scanLength)
	{
		rayStart = SnapToGrid(rayStart);
		scanLength = SnapToGrid(scanLength);
		RoomConnectionDirection staticDirection = RoomConnectionDirection.CONNECTION_INVALID;
		if (rayDirection == Vector2.down)
		{
			staticDirection = RoomConnectionDirection.CONNECTION_UP;
		}
		if (rayDirection == Vector2.up)
		{
			staticDirection = RoomConnectionDirection.CONNECTION_DOWN;
		}
		if (rayDirection == Vector2.left)
		{
			staticDirection = RoomConnectionDirection.CONNECTION_RIGHT;
		}
		if (rayDirection == Vector2.right)
		{
			staticDirection = RoomConnectionDirection.CONNECTION_LEFT;
		}
		List<RoomConnection> list = new List<RoomConnection>();
		RoomConnection roomConnection = new RoomConnection(staticDirection);
		bool flag = false;
		bool flag2 = false;
		// Mask 1024 selects only layer 10, the same layer CalculateRoomSize measures.
		int layerMask = 1024;
		for (Vector2 vector = rayStart + scanDirection * scanLength; Vector2.Dot(rayStart, scanDirection) < Vector2.Dot(vector, scanDirection); rayStart += scanDirection)
		{
			RaycastHit2D raycastHit2D = Physics2D.Raycast(rayStart - rayDirection + scanDirection * 0.5f, rayDirection, float.MaxValue, layerMask);
			if (flag2)
			{
				// A cell is open when nothing is hit or the hit, stepped back half a unit, still
				// lies inside the bounds, meaning the first wall is deeper inside the room. An
				// opening is only started after a wall step has set flag2, and it is only stored
				// when a later wall step ends it. Example: wall, open, open, wall gives a rect
				// starting at the first open step with length 2.
				if (raycastHit2D.collider == null || _roomBounds.Contains(raycastHit2D.point - rayDirection * 0.5f))
				{
					if (!flag)
					{
						flag = true;
						roomConnection.connection.position = rayStart;
					}
					else
					{
						roomConnection.connection.size = rayStart - roomConnection.connection.position + scanDirection;
					}
					continue;
				}
			}
			if (flag)
			{
				list.Add(roomConnection);
				roomConnection = new RoomConnection(staticDirection);
				flag = false;
				flag2 = false;
			}
			else
			{
				flag2 = true;
			}
		}
		foreach (RoomConnection item in list)
		{
			AddConnections(item);
		}
	}

	/// <summary>
	/// Mathf.Round rounds halves to the even neighbour, so 2.5 snaps to 2 and 3.5 to 4.
	/// </summary>
	private float SnapToGrid(float value)
	{
		return Mathf.Round(value);
	}

	private Vector2 SnapToGrid(Vector2 value)
	{
		value.x = SnapToGrid(value.x);
		value.y = SnapToGrid(value.y);
		return value;
	}

	private void AddConnections(RoomConnection connection)
	{
		// Sizes built while scanning left or down come out negative. Example: open steps at x
		// 10008 then 10007 give position 10008 and width -2; after the offset x is 8, then the
		// flip makes width 2 and x 6.
		connection.connection.x = SnapToGrid(connection.connection.x) - 10000f;
		connection.connection.y = SnapToGrid(connection.connection.y) - 10000f;
		connection.connection.width = SnapToGrid(connection.connection.width);
		connection.connection.height = SnapToGrid(connection.connection.height);
		if (connection.connection.width < 0f)
		{
			connection.connection.width = 0f - connection.connection.width;
			connection.connection.x -= connection.connection.width;
		}
		if (connection.connection.height < 0f)
		{
			connection.connection.height = 0f - connection.connection.height;
			connection.connection.y -= connection.connection.height;
		}
		_connections.Add(connection);
	}

	public void GenerateRoomOptionalConnections()
	{
	}
}
