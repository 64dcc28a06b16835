using UnityEngine;

/// <summary>
/// Moves an icon onto the game map at this object's position, and shows a destroy icon when
/// removed.
/// </summary>
public class MapDynamicIcon : MonoBehaviour {

    public GameObject _icon;

    public GameObject _destroyIcon;

    private bool _isInitialized;

    private bool _isQuitting;

    private Transform _oldParent;

    void Awake() {
        SetupMapIcon();
    }

    // Clean the icon (put on the fading icon change layer)
    void OnDestroy() {
        DestroyMapIcon();
    }

    void OnApplicationQuit() {
        _isQuitting = true;
    }

    public bool SetupMapIcon() {
        // Runs once; repeated calls return false.
        if (!_isInitialized && _icon != null) {
            // disable the icon if it is inside a room bundle (room map icons are unnecessary and will only
            // generate overdraw and call to the drawing queue, which could impact frame rate)
			if(!GetComponentInParent<RoomBundle>()) {
				_oldParent = _icon.transform.parent;
				// Reparented to the map, so the icon no longer moves with its original parent.
				_icon.transform.parent = GameUtil.GameMap.transform;
				_icon.transform.rotation = Quaternion.identity;
				_icon.SetActive(true);
				// Keeps the icon's own depth while taking the old parent's x and y.
				_icon.transform.position = new Vector3(_oldParent.position.x, _oldParent.position.y, _icon.transform.position.z);
			} else {
				_icon.SetActive(false);
			}
            _isInitialized = true;
            return true;
        }
        return false;
    }

    public void DestroyMapIcon() {
        // Skipped while quitting, so no objects are activated during shutdown; requires
        // _destroyIcon when _icon is set.
        if (!_isQuitting && _icon) {
            _destroyIcon.SetActive(true);
        }
    }
}
