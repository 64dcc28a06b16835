/*
 * Switches two sets of objects according to whether anything is inside this trigger, or, with
 * _requireMainPlayerAsSource, whether a collider of the player's body is inside. Entered colliders
 * are kept in a list without duplicates and removed on exit. FixedUpdate drops destroyed or
 * inactive entries and then recomputes the state. With _stayOnAfterLeaving, the first state update
 * disables the component, and OnDisable then clears the list without touching the objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SafeToggleOnTriggerEnter : MonoBehaviour
{

    public GameObject[] _enableOnTriggerEnter;
    public GameObject[] _disableOnTriggerEnter;
    public bool _stayOnAfterLeaving;
    public bool _requireMainPlayerAsSource;


    private bool _alreadyActive = false;
    private bool _mainPlayerInside = false;
    private Collider2D _thisCollider;
    private List<Collider2D> _colliders = new List<Collider2D>();


    void OnDisable()
    {
        // Clearing first means the refresh below turns the enable set off and the disable set on.
        _colliders.Clear();

        if (!_stayOnAfterLeaving)
        {
            UpdateObjectsState();
        }
    }

    void Awake()
    {
        _thisCollider = GetComponent<Collider2D>();
    }

    void FixedUpdate()
    {
        if (_colliders.Count > 0)
        {
            // Destroyed or deactivated colliders are removed here so they stop counting as inside.
            _colliders.RemoveAll(p => p == null || !p.gameObject.activeInHierarchy);
            // In player mode the state is rechecked every step while anything is inside, because
            // the player can leave the list without the count reaching zero.
            if (_colliders.Count == 0 || _requireMainPlayerAsSource)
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
        // Exits that arrive while this component is disabled are ignored, so after
        // _stayOnAfterLeaving has disabled it the objects keep their entered state.
        if (!this.enabled)
        {
            return;
        }

        _colliders.Remove(collider);
        UpdateObjectsState();
    }

    private void UpdateObjectsState()
    {
        bool shouldBeOn = _colliders.Count > 0;

        if (_requireMainPlayerAsSource)
        {
            shouldBeOn = CheckIfMainPlayerInside();
        }

        foreach (GameObject g in _enableOnTriggerEnter)
        {
            if (g != null)
            {
                g.SetActive(shouldBeOn);
            }
        }

        foreach (GameObject g in _disableOnTriggerEnter)
        {
            if (g != null)
            {
                g.SetActive(!shouldBeOn);
            }
        }

        if (_stayOnAfterLeaving)
        {
            // This also runs OnDisable, which clears the list but skips its refresh because the
            // same flag is set.
            this.enabled = false;
        }
    }

    private bool CheckIfMainPlayerInside()
    {
        _mainPlayerInside = false;
        for (int i = 0; i < _colliders.Count; i++)
        {
            // Matches on the rigidbody that a collider belongs to, so any collider on the player's
            // body counts.
            if (_colliders[i].attachedRigidbody != null && _colliders[i].attachedRigidbody.gameObject == GameUtil.PlayerObject)
            {
                _mainPlayerInside = true;
                break;
            }
        }

        return _mainPlayerInside;
    }
}
