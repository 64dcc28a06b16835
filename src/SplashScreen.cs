/*
 * Locks out game input, the cursor and UI navigation while a splash shows, then restores them
 * after a delay and removes the splash object. Start does the locking and schedules LoadMenu with
 * Invoke, which waits in scaled game time. LoadMenu undoes each step and destroys this GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SplashScreen : MonoBehaviour {
    public EventSystem _eventSystem;
    public float _timeBeforeLoad = 4f;

	// Use this for initialization
	void Start () {
        GameUtil.Input.enabled = false;
        GameUtil.Input.SetCursorActive(false);
        Cursor.visible = false;
        _eventSystem.sendNavigationEvents = false;
        // Invoke finds the method by its name, so renaming LoadMenu would stop the restore from
        // ever running.
        Invoke("LoadMenu", _timeBeforeLoad);
    }

    void LoadMenu()
    {
        GameUtil.Input.enabled = true;
        GameUtil.Input.SetCursorActive(true);
        Cursor.visible = GameUtil.Input.GetCursorActive();
        _eventSystem.sendNavigationEvents = true;
        Destroy(gameObject);
    }
}
