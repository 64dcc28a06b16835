/*
 * Builds and queries the room graph of one generated section. Each SectionRoom places a
 * RoomDefinition at a position and keeps one RoomNeighbor per resolved connection: a linked room,
 * or null for a blocked door. AddNewSectionRoom appends a room, then CalculateSectionRoomNeighbors
 * matches its still-available connections against every room already placed, and blocks doors that
 * face a wall or the section border. CloneSource deep-copies a section through
 * GenerationCoordinator's create calls, GetHashKey sums placements into one key, and
 * CalculateDistanceBetweenConnectors runs a breadth-first search over linked neighbors.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class SectionDefinition
{
    #region Class defitions
    
    /// <summary>
    /// Positioned instance of a RoomDefinition. Its available-connection list shrinks as
    /// connections get resolved through AddNeighbor.
    /// </summary>
    public class SectionRoom
    {
        public RoomDefinition room;
        /// <summary>
        /// Origin of the room in section space. Connection positions are relative to it and are
        /// offset by it before they are compared.
        /// </summary>
        public Vector2 position;
        /// <summary>
        /// One entry per connection that has been resolved. An entry whose room is null marks a
        /// blocked connection, so this count can exceed numberRealNeighbors.
        /// </summary>
        public List<RoomNeighbor> neighbors = new List<RoomNeighbor>();
        public List<OptionalReward> activeOptionalReward = new List<OptionalReward>();

        /// <summary>
        /// Counts only linked neighbors, skipping blocked entries. CalculateSectionRoomNeighbors
        /// compares it with _maxConnectionTotal.
        /// </summary>
        public int numberRealNeighbors { 
			get { return neighbors.FindAll(p => p.room != null).Count; } 
		}

        private SectionRoom _lastCalculationSectionRoom = null;
        private int _lastAvailableConnections = -1;
        private List<RoomConnection> _availableConnections = new List<RoomConnection>();

        /// <summary>
        /// Returns each neighbor to GenerationCoordinator before clearing the lists, so nothing
        /// references them after the room is reused.
        /// </summary>
        public void Clean()
        {
            room = null;
            for (int i = 0; i < neighbors.Count; i++)
            {
                GenerationCoordinator.GetInstance().ReleaseRoomNeighbor(neighbors[i]);
            }
            neighbors.Clear();
            activeOptionalReward.Clear();
            _lastCalculationSectionRoom = null;
            _lastAvailableConnections = -1;
            _availableConnections.Clear();
        }

        /// <summary>
        /// Refuses a second entry for the same connection and returns false, so a connection
        /// already linked or blocked keeps its first result. A null room records the connection as
        /// blocked.
        /// </summary>
        public bool AddNeighbor(RoomConnection connection, SectionRoom room)
        {
            RoomNeighbor existing = neighbors.Find(p => p.connection == connection);
            if (existing == null)
            {
                neighbors.Add(GenerationCoordinator.GetInstance().CreateRoomNeighbor(connection, room));
                // This is the same list GetAvailableConnections hands out, so a caller iterating
                // it sees the next item shift into the current index.
                _availableConnections.Remove(connection);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds without a duplicate check. CloneSource relies on it to copy neighbor lists exactly.
        /// </summary>
        public void AddNeighbor(RoomNeighbor neighbor)
        {
            neighbors.Add(neighbor);
            _availableConnections.Remove(neighbor.connection);
        }

        /// <summary>
        /// Appends every connection of the definition without clearing first, so it expects an
        /// empty list, as Clean leaves it.
        /// </summary>
        public void ResetAvailableConnections()
        {
            _availableConnections.Capacity = room._connections.Count;
            for (int i = 0; i < room._connections.Count; i++)
            {
                _availableConnections.Add(room._connections[i]);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy. CalculateSectionRoomNeighbors shuffles it in place
        /// and AddNeighbor removes entries from it.
        /// </summary>
        public List<RoomConnection> GetAvailableConnections()
        {
            return _availableConnections;
        }
    }

    public class RoomNeighbor
    {
        public RoomConnection connection;
        public SectionRoom room;

        public void Clean()
        {
            connection = null;
            room = null;
        }
    }

    #endregion

    /// <summary>
    /// Every room placed in the section, in insertion order. GetHashKey and the neighbor search
    /// walk it.
    /// </summary>
    public List<SectionRoom> _rooms = new List<SectionRoom>();
    /// <summary>
    /// Maps each source room to its copy, used only while CloneSource rewires neighbors.
    /// </summary>
    private Dictionary<SectionRoom, SectionRoom> _roomEquivalence = new Dictionary<SectionRoom, SectionRoom>();
    public HashSet<RoomDefinition> _usedUniques = new HashSet<RoomDefinition>();
    /// <summary>
    /// Scratch state for CalculateDistanceBetweenConnectors. It is emptied before returning, and an
    /// error is logged if it is found non-empty.
    /// </summary>
    private HashSet<SectionRoom> _unvisitedRooms = new HashSet<SectionRoom>();
    private List<SectionRoom> _searchList = new List<SectionRoom>();
    /// <summary>
    /// Links made per direction for the current room pair. It is reset after each pair.
    /// </summary>
    private Dictionary<RoomConnectionDirection, int> _connectionDirCounter = new Dictionary<RoomConnectionDirection, int>();

    /// <summary>
    /// Adds up placements so the key does not depend on room order. A room at (3,5) contributes its
    /// definition hash + 3 + 50000, and each linked neighbor adds its definition hash plus the
    /// connection's x and y. Blocked neighbors add nothing. Integer overflow wraps.
    /// </summary>
    public int GetHashKey()
    {
        int res = 0;
        for (int i = 0; i < _rooms.Count; i++)
        {
            SectionRoom room = _rooms[i];
            res += room.room.GetHashCode() + ((int)room.position.x) + ((int)room.position.y)*10000;
            for (int j = 0; j < room.neighbors.Count; j++)
            {
                RoomNeighbor neighbor = room.neighbors[j];
                if (neighbor != null && neighbor.room != null && neighbor.room.room != null)
                {
                    res += neighbor.room.room.GetHashCode() + ((int)neighbor.connection.connection.x) + ((int)neighbor.connection.connection.y);
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Hands every room back to GenerationCoordinator and forgets the used uniques. The scratch
    /// collections are left as they are.
    /// </summary>
    public void Clean()
    {
        for (int i = 0; i < _rooms.Count; i++)
        {
            GenerationCoordinator.GetInstance().ReleaseSectionRoom(_rooms[i]);
        }
        _rooms.Clear();
        _usedUniques.Clear();
    }

    /// <summary>
    /// Appends copies without clearing first, so this section is expected to be empty, as Clean
    /// leaves it. Two passes are needed: a neighbor may point to a room later in the list, so every
    /// copy must exist before any link is rewired.
    /// </summary>
    public void CloneSource(SectionDefinition source)
    {
        _roomEquivalence.Clear();
        _rooms.Capacity = source._rooms.Capacity;

        for (int i = 0; i < source._rooms.Count; i++)
        {
            SectionRoom room = source._rooms[i];
            SectionRoom newRoom = GenerationCoordinator.GetInstance().CreateSectionRoom(room.room, room.position);
            _rooms.Add(newRoom);
            _roomEquivalence.Add(room, newRoom);
        }
        // A new set, so uniques added to either section later do not affect the other.
        _usedUniques = new HashSet<RoomDefinition>(source._usedUniques);

        // assumes all the neighboors have been created above
        for (int i = 0; i < source._rooms.Count; i++)
        {
            SectionRoom room = source._rooms[i];
            SectionRoom newRoom = _roomEquivalence[room];

            for (int j = 0; j < room.neighbors.Count; j++)
            {
                RoomNeighbor neighbor = room.neighbors[j];
                // Blocked entries stay blocked, with a null room. Linked entries point to the
                // copied counterpart rather than to the source room.
                RoomNeighbor newNeighbor = GenerationCoordinator.GetInstance().CreateRoomNeighbor(neighbor.connection, neighbor.room != null ? _roomEquivalence[neighbor.room] : null);
                newRoom.AddNeighbor(newNeighbor);
            }
        }
    }
	
	// when the flag specified here doesn't connect to anything, generation will try to 
	// randomly choose if it has neighbors to create give rate of optionalConnectionLinkRate
	// if it doesn't match, such connections are just blocked from expansion
	// the second parameter will allow connecting to a specific connection when added for
	// generation redundancy (some type like resorting to corridors and junctions to link up)
	// when this guaranteed connection is being linked, it will bypass thoses funky rules I just told you, no worries.
	public void AddNewSectionRoom(SectionRoom room, float sectionWidth, float sectionHeight, float optionalConnectionLinkRate = 1.0f, RoomConnection guaranteedNeighborConnection = null)
	{
        // Added first; the neighbor loop skips the room itself by reference.
        _rooms.Add(room);
		CalculateSectionRoomNeighbors(room, optionalConnectionLinkRate, guaranteedNeighborConnection, sectionWidth, sectionHeight);

        // check if room is unique, in which case make sure it didn't appear elsewhere in the graph
        if (room.room._isUnique)
        {
            if (!_usedUniques.Contains(room.room))
            {
                _usedUniques.Add(room.room);
            }
            else
            {
                // The duplicate is only logged, and the room stays in _rooms.
                Debug.LogError("Error, attempting to add same unique room twice in a generation");
            }
        }
	}
	
	/// <summary>
	/// For each placed room whose footprint touches the new room, links matching connection pairs
	/// or blocks them, then blocks doors that open into the other room's footprint. Afterwards,
	/// unless the definition is a connection room, unresolved doors on the section border are
	/// blocked. Connections left unresolved stay available for rooms added later.
	/// </summary>
	void CalculateSectionRoomNeighbors(SectionRoom room, float optionalConnectionLinkRate, RoomConnection guaranteedNeighborConnection, float sectionWidth, float sectionHeight)
	{
		for (int i = 0; i < _rooms.Count; i++)
		{
			SectionRoom other = _rooms[i];
			if (other != room)
			{
				// Grows the new room's footprint by one unit on every side so that rooms sitting
				// flush against it count. A 3x2 room at (4,4) becomes a 5x4 rect starting at
				// (3,3).
				Rect rect1 = new Rect(room.position-Vector2.one, new Vector2(room.room._roomWidth+2, room.room._roomHeight+2));
				Rect rect2 = new Rect(other.position, new Vector2(other.room._roomWidth, other.room._roomHeight));
				if (rect1.Overlaps(rect2))
				{					
					// randomize the connections to favor random outliers
					if (room.room._maxConnectionsPerSide > 0 || room.room._maxConnectionTotal > 0)
					{
						List<RoomConnection> availableCons1 = room.GetAvailableConnections();
						for (int ri = 0; ri < availableCons1.Count; ri++)
						{
							RoomConnection temp = availableCons1[ri];
							// Picks from the not-yet-placed tail, a Fisher-Yates shuffle, so that
							// when limits cut links short, which doors survive is random.
							int otherIndex = Random.Range(ri, availableCons1.Count);
							availableCons1[ri] = availableCons1[otherIndex];
							availableCons1[otherIndex] = temp;
						}
					}
					
					// check matching flags (might need some support for one way flags)
					// flags are a way to match rooms with similar doors and make them fit correctly together.

                    if (_connectionDirCounter.Count > 0)
                    {
                        _connectionDirCounter.Clear();
                        Debug.LogError("Error, dictionnary should be clean here");
                    }
                    int totalSpotsUsed = 0;
                    List<RoomConnection> availableCons = room.GetAvailableConnections();
					for (int ri = 0; ri < availableCons.Count; ri++)
					{
						RoomConnection conn = availableCons[ri];

						if (!_connectionDirCounter.ContainsKey(conn.direction))
						{
							// The guaranteed link's direction starts at 1 and the total at 1,
							// reserving its slot before any other link is counted.
							if (guaranteedNeighborConnection != null && conn.direction == guaranteedNeighborConnection.matchingDirection)
							{
								_connectionDirCounter.Add(conn.direction, 1);
                                totalSpotsUsed = 1;
							}
							else
							{ 
								_connectionDirCounter.Add(conn.direction, 0); 
							}
						}

                        List<RoomConnection> availableCons2 = other.GetAvailableConnections();
						for (int rj = 0; rj < availableCons2.Count; rj++)
						{
							RoomConnection conn2 = availableCons2[rj];
							// A pair matches when the direction faces the other side, the flags
							// are equal and the sizes are equal.
							if (conn.direction == conn2.matchingDirection && conn.flag == conn2.flag && conn.connection.size == conn2.connection.size)
							{
								Vector2 connPosition = conn.connection.position + room.position;
								Vector2 conn2Position = conn2.connection.position + other.position;
								// Positions are compared in section space. A door at (2,0) in a
								// room at (5,5) and one at (0,3) in a room at (7,2) both land on
								// (7,5), a distance of 0, so they match.
								if (Vector2.SqrMagnitude(connPosition-conn2Position) <= 1)
								{
                                    // little hack, on a guaranteed neighboor just accept it without considerations for connection rate
                                    if (conn2 != guaranteedNeighborConnection)
									{
                                        if (room.room._maxConnectionTotal > 0 || other.room._maxConnectionTotal > 0)
                                        {
                                            // Once either room reaches its total limit, both doors
                                            // are blocked instead of linked.
                                            if ((room.room._maxConnectionTotal > 0 && totalSpotsUsed >= room.room._maxConnectionTotal) || (other.room._maxConnectionTotal > 0 && other.numberRealNeighbors >= other.room._maxConnectionTotal))
                                            {
                                                bool isNew = room.AddNeighbor(conn, null);
                                                other.AddNeighbor(conn2, null);
                                                if (isNew)
                                                {
                                                    // AddNeighbor removed conn from availableCons,
                                                    // shifting the next connection into index ri.
                                                    // Decrementing revisits that index instead of
                                                    // skipping it.
                                                    ri--;
                                                }
                                                else
                                                {
                                                    Debug.LogError("Potentially serious generation bug, please check this (1)");
                                                }
                                                // conn is resolved, so no further partner is
                                                // searched for it.
                                                break;
                                            }
                                        }

                                        if (conn.optionalBlocker != null && conn2.optionalBlocker != null)
                                        {
                                            // Random.value lies in [0,1], so a rate of 1 never
                                            // blocks on chance and 0 always blocks. With a rate of
                                            // 0.3, a roll of 0.5 blocks, so such pairs link about
                                            // 30% of the time. Reaching the per-side limit also
                                            // blocks.
                                            if (optionalConnectionLinkRate == 0f || Random.value > optionalConnectionLinkRate || (room.room._maxConnectionsPerSide > 0 && _connectionDirCounter[conn.direction] >= room.room._maxConnectionsPerSide))
                                            {
                                                bool isNew = room.AddNeighbor(conn, null);
                                                other.AddNeighbor(conn2, null);
                                                if (isNew)
                                                {
                                                    ri--;
                                                }
                                                else
                                                {
                                                    Debug.LogError("Potentially serious generation bug, please check this (2)");
                                                }
                                                break;
                                            }
                                        }
									}
									
									// Links both ways so each room lists the other against its own
									// connection.
									bool isNew2 = room.AddNeighbor(conn, other);
									other.AddNeighbor(conn2, room);

                                    // The guaranteed link's slot was reserved up front, so it is
                                    // not counted twice.
                                    if (conn2 != guaranteedNeighborConnection)
                                    {
                                        _connectionDirCounter[conn.direction]++;
                                        totalSpotsUsed++;
                                    }

                                    if (isNew2)
                                    {
                                        ri--;
                                    }
                                    else
                                    {
                                        Debug.LogError("Potentially serious generation bug, please check this (3)");
                                    }
                                    break;
								}
							}
						}
					}

					// if any connections overlaps into space already used, add the linking connection
					for (int j = 0; j < room.room._connections.Count; j++)
					{
						// Checks every connection, not only available ones. A door whose
						// outward-stepped rect lands inside the other room is blocked, while a
						// door already linked keeps its link because AddNeighbor refuses
						// duplicates.
						RoomConnection conn = room.room._connections[j];
						Vector2 directionVector = conn.connection.position + room.position;
						if (new Rect(directionVector + conn.connectionDirectionVector, conn.connection.size).Overlaps(new Rect(other.position.x, other.position.y, other.room._roomWidth, other.room._roomHeight )))
						{
							room.AddNeighbor(conn, null);
						}
					}
					for (int j = 0; j < other.room._connections.Count; j++)
					{
						RoomConnection conn = other.room._connections[j];
						Vector2 directionVector = conn.connection.position + other.position;
						if (new Rect(directionVector+conn.connectionDirectionVector, conn.connection.size).Overlaps(new Rect(room.position.x, room.position.y, room.room._roomWidth, room.room._roomHeight)))
						{
							other.AddNeighbor(conn, null);
						}
					}
					// Counts are per pair, so per-side and total limits are tracked anew for each
					// overlapping room.
					_connectionDirCounter.Clear();
				}
			}
		}
		
		// Connection rooms skip the border check.
		if (!room.room.isConnection)
		{
			for (int c = 0; c < room.room._connections.Count; c++)
			{
				RoomConnection connection = room.room._connections[c];
				// unplugged connections don't have a neighbors, also ignore room already plugged
				if (room.neighbors.Find(p=>p.connection == connection) == null)
				{
					// connections reaching the section border are blocked
					Vector2 connectionPosition = room.position + connection.connection.position;
					// Edges are inclusive: with a section width of 20, a door at x 20 or x 0 is
					// blocked, while one at x 19 is left open.
					if (connectionPosition.x <= 0 || connectionPosition.x >= sectionWidth || connectionPosition.y <= 0 || connectionPosition.y >= sectionHeight)
					{
						room.AddNeighbor(connection, null);
					}
				}
			}
		}
	}

    /// <summary>
    /// Walks linked neighbors only, one layer at a time. Returns the number of rooms between room1
    /// and room2, or a negative code when room2 is not reached.
    /// </summary>
    public int CalculateDistanceBetweenConnectors(SectionRoom room1, SectionRoom room2)
    {
        // fill in a list of every rooms with no distance as we'll remove them as we visit them
        if (_searchList.Count > 0)
        {
            _searchList.Clear();
            Debug.LogError("Error, _searchList should be clean here");
        }
        if (_unvisitedRooms.Count > 0)
        {
            _unvisitedRooms.Clear();
            Debug.LogError("Error, _unvisitedRooms should be clean here");
        }
        foreach (SectionRoom r in _rooms)
        {
            if (r != room1)
            {
                _unvisitedRooms.Add(r);
            }
        }
        _searchList.Add(room1);
        // Counts completed layers before the hit. A direct neighbor of room1 returns 0; with
        // room1, A and room2 in a chain, the second layer finds room2 and returns 1.
        int result = 0;

        bool foundDeadend = false;
        // breadth-first search distance from start to end
        while (_searchList.Count > 0)
        {
            List<SectionRoom> newSearchList = new List<SectionRoom>();
            for (int i = 0; i < _searchList.Count; i++)
            {
                SectionRoom r = _searchList[i];

                // if the search finds a room where connections are blocked (no neighbors) it means our negotiator doesnt work properly =/
                if (r.room._connections.Count > r.neighbors.Count)
                {
                    // A visited room with fewer neighbor entries than connections has a door that
                    // is neither linked nor blocked.
                    foundDeadend = true;
                }

                for (int j = 0; j < r.neighbors.Count; j++)
                {
                    RoomNeighbor neigh = r.neighbors[j];
                    if (neigh.room != null && _unvisitedRooms.Contains(neigh.room))
                    {
                        if (neigh.room == room2)
                        {
                            // found the target! we can return the result
                            _unvisitedRooms.Clear();
                            _searchList.Clear();
                            return result;
                        }
                        // Removed when queued, so each room enters the search at most once.
                        _unvisitedRooms.Remove(neigh.room);
                        newSearchList.Add(neigh.room);
                    }
                }
            }
            _searchList = newSearchList;
            result++;
        }
        _unvisitedRooms.Clear();
        _searchList.Clear();
        // Since room1 is excluded from the unvisited set, passing the same room twice also ends
        // here. The result is -1 if any visited room had an unresolved door, otherwise -2.
        return foundDeadend?-1:-2;
    }
}
