/*
 * Before the base setup, replaces the distance target with the ObjectTarget on the object tagged
 * _targetTagOverride. "None" or no tagged object keeps the inherited target.
 */
using UnityEngine;

public class ScreenShakeByDistanceWithTagTarget : ScreenShakeByDistance
{
    public string _targetTagOverride = "None";
    
    protected override void Awake()
    {
        GameObject target = null;
        if (_targetTagOverride != "None")
        {
            target = GameObject.FindGameObjectWithTag(_targetTagOverride);
        }
       
        if (target)
        {
            _distanceTargetObject = target.GetComponent<ObjectTarget>();
        }

        // Runs after the override so that the base class sets up its shake with the chosen target
        // already assigned.
        base.Awake();
    }
}
