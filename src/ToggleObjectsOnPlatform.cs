/*
 * On each enable, applies every rule whose console type matches according to GameUtil.IsConsole.
 * Each matching rule activates its enable list and deactivates its disable list.
 */
using System;
using UnityEngine;

public class ToggleObjectsOnPlatform : MonoBehaviour
{
    [Serializable]
    public class PlatformObjects
    {
        public ConsoleType _platform;
        public GameObject[] _enableObjects;
        public GameObject[] _disableObjects;

        public PlatformObjects()
        {
        }
    }

    public PlatformObjects[] _rules;

    private void OnEnable()
    {
        PlatformObjects[] rules = _rules;
        // Rules are applied in array order and more than one can match, so for an object named in
        // two matching rules, the later rule wins.
        foreach (PlatformObjects platformObjects in rules)
        {
            if (GameUtil.IsConsole(platformObjects._platform))
            {
                GameObject[] enableObjects = platformObjects._enableObjects;
                foreach (GameObject gameObject in enableObjects)
                {
                    gameObject.SetActive(true);
                }

                GameObject[] disableObjects = platformObjects._disableObjects;
                foreach (GameObject gameObject2 in disableObjects)
                {
                    gameObject2.SetActive(false);
                }
            }
        }
    }
}
