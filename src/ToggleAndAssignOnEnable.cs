/*
 * A variant of ToggleObjectsOnEnable that claims one object from a ToggleAndAssignManager in
 * Awake. That object becomes the only one the inherited enable logic toggles, and it can
 * optionally be reparented.
 */
using UnityEngine;

public class ToggleAndAssignOnEnable : ToggleObjectsOnEnable {
    public ToggleAndAssignManager _manager;
    public Transform _changeParentTo;
    // Use this for initialization
	
    void Awake()
    {
        if(_manager != null)
        {
            GameObject gameObject = _manager.GetObjectOwnership();
            if (gameObject != null)
            {
                // Awake runs before OnEnable, so this replacement is in place for the first
                // toggle. If the pool is empty, the inspector list stays as it is.
                _gameObjects = new GameObject[] { gameObject };
                if(_changeParentTo != null)
                {
                    // Setting the parent this way keeps the object's world position.
                    gameObject.transform.parent = _changeParentTo;
                }
            }
        }
    }
}
