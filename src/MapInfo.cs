/*
 * Tracks whether a map room has been discovered, and stores discovery of permanent rooms in the
 * current save game as integer IDs. Each ID is the hash of the object's name, with the parent's
 * name appended unless the object has a SectionGenerator. IsRoomDiscovered reads that saved set
 * lazily and caches a positive answer in _isDiscovered. DiscoverRoom writes to the set and
 * cascades to the rooms listed in _discoverOnDiscovery. Start hides the configured icon objects in
 * play mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapInfo : MonoBehaviour
{
    [System.Serializable]
    public class MapIcon
    {
        public GameObject icon;
        public bool alwaysVisible;
    }
    public bool _isPermanentRoom;
    public bool _isAlwaysVisible;
    public bool _isEndlessHorde;

    public MapIcon[] _icons;
    public float _permanentRoomZOffset;

	/// <summary>
	/// Rooms that DiscoverRoom also discovers, recursively, when this room is newly saved.
	/// SectionMap separately reveals their map objects once, guarded by discoverOnDiscoveryDone.
	/// </summary>
	public List<MapInfo> _discoverOnDiscovery = new List<MapInfo>();

    bool _isDiscovered;
    bool _discoverOnDiscoveryDone;
    public bool discoverOnDiscoveryDone {
    	get {
    		return _discoverOnDiscoveryDone;
    	}
    	set {
    		_discoverOnDiscoveryDone = value;
    	}
    }

    public bool IsRoomDiscovered()
    {
        // Checks run in this order: the cached flag, then non-permanent rooms (false), then
        // always-visible rooms (true without reading the save). A false lookup in the save is not
        // cached, so later calls query the save again.
        if (_isDiscovered)
        {
            return true;
        }
        if (!_isPermanentRoom)
        {
            return false;
        }
        if (_isAlwaysVisible)
        {
            return true;
        }
        // Must be built exactly as in DiscoverRoom. Example: room "Hall" under parent "Wing"
        // hashes "HallWing", but with a SectionGenerator it hashes just "Hall".
        string roomName = gameObject.name;
        if (transform.parent != null && GetComponent<SectionGenerator>() == null)
        {
            roomName += transform.parent.gameObject.name;
        }
        int roomId = roomName.GetHashCode();
        _isDiscovered = SaveManager.GetInstance().currentSaveGame.discoveredRooms.Contains(roomId);
        return _isDiscovered;
    }

    public void DiscoverRoom()
    {
        if (!_isPermanentRoom || _isDiscovered)
        {
            return;
        }

        string roomName = gameObject.name;
        if (transform.parent != null && GetComponent<SectionGenerator>() == null)
        {
            roomName += transform.parent.gameObject.name;
        }
        int roomId = roomName.GetHashCode();
        SaveGame save = SaveManager.GetInstance().currentSaveGame;
        // The cascade runs only when the ID is newly added, so a cycle such as A→B→A stops: the
        // second visit to A finds its ID already saved.
        if (!save.discoveredRooms.Contains(roomId))
        {
            save.discoveredRooms.Add(roomId);
            foreach (MapInfo info in _discoverOnDiscovery) {
	            info.DiscoverRoom();
            }
        }
        _isDiscovered = true;
    }

    // Use this for initialization
    void Start()
    {
        if (Application.isPlaying)
        {
            // The icons here are templates; SectionMap instantiates copies and activates those
            // itself.
            foreach (MapIcon icon in _icons)
            {
                icon.icon.SetActive(false);
            }
        }
    }
}
