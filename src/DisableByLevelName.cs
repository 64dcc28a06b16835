/*
 * Activates only the objects whose level name matches LevelLoader's current level and deactivates
 * the rest, activating _defaultObject only when no pair matches. It listens to LevelChanged while
 * enabled and also applies on enable.
 */
using System;
using UnityEngine;

public class DisableByLevelName : MonoBehaviour
{
    [Serializable]
    public class LevelNameObjectPair
    {
        public string levelName;
        public UnityEngine.GameObject gameObject;
    }

    public LevelNameObjectPair[] _levelObjects; //All the levels with associated game objects
    public GameObject			 _defaultObject;

    //For demos
    public bool                  _checkOnLevelChange;

    void OnEnable()
    {
        LevelLoader.GetInstance().LevelChanged += ToggleObjects;
        ToggleObjects();
    }

    void OnDisable()
    {
        LevelLoader.GetInstance().LevelChanged -= ToggleObjects;
    }

    void ToggleObjects()
    {
        bool syncsWithLevelName = false;
        
        // With no current level every pair is left untouched and the default object is activated.
        if (LevelLoader.GetInstance().CurrentLevel != null)
        {
            foreach (LevelNameObjectPair obj in _levelObjects)
            {
                
                // Each pair's object is active when its level name matches the current
                // level's name.
                bool isValidLevel = obj.levelName == LevelLoader.GetInstance().CurrentLevel.levelName;

                // Several pairs may share a name; each match is activated, and any match hides the
                // default.
                syncsWithLevelName |= isValidLevel;

                if (obj.gameObject != null)
                {
                    obj.gameObject.SetActive(isValidLevel);
                }
            }
        }

        if (_defaultObject != null)
        {
            _defaultObject.SetActive(!syncsWithLevelName);
        }
    }
}
