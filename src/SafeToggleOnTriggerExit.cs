/*
 * Keeps the objects in _enableOnTriggerExit active only while no collider is inside this trigger,
 * and the objects in _disableOnTriggerExit active only while one is. Entered colliders are tracked
 * in a list without duplicates and removed on exit. FixedUpdate drops destroyed or inactive
 * entries, and it refreshes the objects once the list empties.
 */
using UnityEngine;
using System.Collections.Generic;

public class SafeToggleOnTriggerExit : MonoBehaviour {

	public GameObject[] _enableOnTriggerExit;
	public GameObject[] _disableOnTriggerExit;

	private bool _alreadyActive = false;

    private Collider2D _thisCollider;
    private List<Collider2D> _colliders = new List<Collider2D>();

    void OnDisable()
    {
        // Only clears tracking, so the objects keep whatever state they had when disabled.
        _colliders.Clear();
    }

    void Awake()
    {
        _thisCollider = GetComponent<Collider2D>();
    }

    void FixedUpdate()
    {
        if (_colliders.Count > 0)
        {
            _colliders.RemoveAll(p => p == null || !p.gameObject.activeInHierarchy);
            if (_colliders.Count == 0)
            {
                UpdateObjectsState();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (!_colliders.Contains(collider))
        {
            _colliders.Add(collider);
        }

        UpdateObjectsState();
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        _colliders.Remove(collider);

        UpdateObjectsState();
    }

    private void UpdateObjectsState()
    {
        bool shouldBeOn = _colliders.Count < 1;

        foreach (GameObject g in _enableOnTriggerExit)
        {
            if (g != null)
            {
                g.SetActive(shouldBeOn);
            }
        }

        foreach (GameObject g in _disableOnTriggerExit)
        {
            if (g != null)
            {
                g.SetActive(!shouldBeOn);
            }
        }
    }
}
