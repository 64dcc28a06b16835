/*
 * Every frame, copies the physics manager's flying flag onto two optional objects: one shown while
 * flying and the other while not.
 */
using UnityEngine;

public class EnableIfFlying : MonoBehaviour
{
    public PhysicsManager _physicManager;
    public GameObject _enableIfFlying;
    public GameObject _enableIfNotFlying;
    
    void Update()
    {
        if(_enableIfFlying != null)
        {
            _enableIfFlying.SetActive(_physicManager._isFlying);
        }
        
        if(_enableIfNotFlying != null)
        {
            _enableIfNotFlying.SetActive(!_physicManager._isFlying);
        }
    }
}
