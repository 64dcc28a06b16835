/*
 * On each enable, checks a circle of _radius around this object for any collider in _mask, then
 * activates the first list and deactivates the second on an overlap, and does the reverse
 * otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleIfTouchingLayerOnEnable : MonoBehaviour {

    public List<GameObject> _enableIfColliding = new List<GameObject>();
    public List<GameObject> _disableIfColliding = new List<GameObject>();
    public LayerMask _mask;
    public float _radius = 1f;
	
	void OnEnable ()
    {
        Collider2D overlap = Physics2D.OverlapCircle(transform.position, _radius, _mask);

        foreach (GameObject g in _enableIfColliding)
        {
            g.SetActive(overlap != null);
        }

        foreach (GameObject g in _disableIfColliding)
        {
            g.SetActive(overlap == null);
        }
	}
}
