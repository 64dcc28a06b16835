/*
 * Sets a fixed velocity on the assigned Rigidbody2D each time the component is enabled, and can
 * also set it again every physics step.
 */
using UnityEngine;

public class ChangeVelocityOnEnable : MonoBehaviour
{
    public Rigidbody2D _rigibody;
    public Vector2 _newVelocity;
	public bool _reapplyOnUpdate;

    void OnEnable () 
    {
        _rigibody.velocity = _newVelocity;
    }
	
	void FixedUpdate()
	{
		if (_reapplyOnUpdate)
		{
	        _rigibody.velocity = _newVelocity;
		}
	}
}
