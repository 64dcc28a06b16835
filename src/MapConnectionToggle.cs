using UnityEngine;
using System.Collections.Generic;

// this script allows a map icon to show/hide when this connection can be seen
// if the target is parenting a dynamic icon, there is no need to use this behavior
public class MapConnectionToggle : MonoBehaviour, IFlagListener {

    // used to hide/show this icon when a toggle check happens close to this connection
    public GameObject _objectToToggle;

    /// <summary>
    /// Shown while the blocker flag is unset; it fades out when the flag is gained.
    /// </summary>
    public GameObject _connectionBlock;

    // how close to this connection a toggle check has to happen in order to make this connection valid
    // (checks happen every time a new room is loaded)
    public float _checkRange;

    private bool _listenToFlagEvents;

    private GameFlag _connectionBlockerFlag;

    /// <summary>
    /// Setting a real flag subscribes to flag events and syncs the block; NONE hides it and
    /// unsubscribes. Nothing happens without a block.
    /// </summary>
    public GameFlag connectionBlockerFlag {
        set {
            if (_connectionBlock != null) {
                _connectionBlockerFlag = value;
                if (_connectionBlockerFlag != GameFlag.NONE) {
                    // The guard prevents adding the listener twice.
                    if (!_listenToFlagEvents) {
                        SaveManager.GetInstance().currentSaveGame.AddFlagListener(this);
                        _listenToFlagEvents = true;
                    }
                    _connectionBlock.SetActive(!SaveManager.GetInstance().currentSaveGame.HasFlag(_connectionBlockerFlag));
                } else {
                    _connectionBlock.SetActive(false);
                    if (_listenToFlagEvents) {
                        SaveManager.GetInstance().currentSaveGame.RemoveFlagListener(this);
                        _listenToFlagEvents = false;
                    }
                }
            }
        }
    }

    void OnDestroy() {
        if (_listenToFlagEvents) {
            // Needed because the save game keeps a reference to this listener.
            SaveManager.GetInstance().currentSaveGame.RemoveFlagListener(this);
        }
    }

    public void FlagChanged(GameFlag flag, bool hasFlag) {
        // Fades only a block that is still visible, and only when its own flag is gained.
        if (_connectionBlock && _connectionBlock.activeSelf && flag == _connectionBlockerFlag && hasFlag) {
            FadeAndDestroy fad = _connectionBlock.AddComponent<FadeAndDestroy>();
            fad._target = _connectionBlock;
        }
    }

    public bool IsTemporary() {
        return false;
    }

    void OnEnable() {
        if (_connectionBlock) {
            // Re-syncs on enable; a flag of NONE hides the block.
            _connectionBlock.SetActive(_connectionBlockerFlag != GameFlag.NONE && !SaveManager.GetInstance().currentSaveGame.HasFlag(_connectionBlockerFlag));
        }
        UpdateConnection();
    }

    /// <summary>
    /// Reveals this and any earlier enabled connection within _checkRange of each other, then
    /// registers this one.
    /// </summary>
    private void UpdateConnection() {
        for (int i = 0; i < _activeConnections.Count; i++) {
            var connection = _activeConnections[i];
            // Compares squared distances; for example, a range of 3 matches up to a squared
            // distance of 9.
            if (((Vector2)transform.position - (Vector2)connection.transform.position).sqrMagnitude <= _checkRange * _checkRange) {
                if (_objectToToggle) {
                    _objectToToggle.SetActive(true);
                }
                if (connection._objectToToggle) {
                    connection._objectToToggle.SetActive(true);
                }
            }
        }
        // Added after the loop so a connection never matches itself.
        _activeConnections.Add(this);
    }

    void OnDisable() {
        _activeConnections.Remove(this);
    }

    /// <summary>
    /// Static, so connections from every loaded room are checked against each other.
    /// </summary>
    private static List<MapConnectionToggle> _activeConnections = new List<MapConnectionToggle>();
}
