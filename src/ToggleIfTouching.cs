/*
 * Each physics step, keeps _targetObject active while _collider touches any collider, or while it
 * touches none when _toggleOn is false.
 */
using UnityEngine;

public class ToggleIfTouching : MonoBehaviour {

    public Collider2D _collider;
    public GameObject _targetObject;
    public bool _toggleOn = true;

	void FixedUpdate ()
	{
        if (_toggleOn)
        {
            _targetObject.SetActive(_collider.IsTouchingLayers());
        }
        else
        {
            _targetObject.SetActive(!_collider.IsTouchingLayers());
        }
	}
}
