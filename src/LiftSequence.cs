/*
 * Turns a TranslationSequence into a lift that gathers colliders touching its trigger before it
 * starts, then carries them by however far its target moved in each physics step. While gathered,
 * those colliders ignore every collider under the configured holder objects; OnDisable restores
 * those collisions and empties the list. OnEnable arms a one-step delay, so the lift starts on the
 * second FixedUpdate after enabling and first moves on the third. At start the sprite's sorting
 * layer is saved and possibly swapped, and a carried player's rigidbody interpolation is switched
 * off until the sequence ends or the lift is disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using GameObject = UnityEngine.GameObject;

public class LiftSequence : TranslationSequence
{
    public LayerType[] _allowedCollisionLayers = null;
    public GameObject[] _ignoreCollidersHoldersWhenOnLift = null;
    public Collider2D _edgeCollider = null;
    public tk2dSprite _liftSprite = null;
    public string _sortingLayerIfEmpty = string.Empty;

    private bool _liftStarted;
    private bool _waitNextFixedUpdate;
    private string _initialSortingLayer;
    private bool _hasLiftedPlayer;

    private List<Collider2D> _liftedColliders = new List<Collider2D>();

    protected override void FixedUpdate()
    {
        if (_liftStarted)
        {
            // Sampling the target before base.FixedUpdate advances it makes the difference this
            // step's movement; a target going from (0, 2) to (0, 2.1) lifts every carried collider
            // by 0.1.
            Vector2 translationPosReference = _target.position;

            base.FixedUpdate();

            Vector2 translationMove = (Vector2)_target.position - translationPosReference;

            foreach (Collider2D collider in _liftedColliders)
            {
                // Colliders with a rigidbody are moved through Rigidbody2D.position so the physics
                // engine sees the move; colliders without one are moved by their transform.
                if (collider.attachedRigidbody != null)
                {
                    collider.attachedRigidbody.position += translationMove;
                }
                else
                {
                    collider.transform.position += (Vector3)translationMove;
                }
            }
        }

        // Wait until the sequence has started in a FixedUpdate otherwise Rigidbodies interpolation does not work
        if (_waitNextFixedUpdate)
        {
            _waitNextFixedUpdate = false;
        }
        else if (!_liftStarted)
        {
            _liftStarted = true;

            _initialSortingLayer = _liftSprite.CachedRenderer.sortingLayerName;

            // When nothing boarded, the sprite switches to _sortingLayerIfEmpty; leaving that
            // field empty keeps the original layer.
            if (_liftedColliders.Count == 0 && _sortingLayerIfEmpty != string.Empty)
            {
                _liftSprite.CachedRenderer.sortingLayerName = _sortingLayerIfEmpty;
            }

            foreach (Collider2D collider in _liftedColliders)
            {
                // Only the player's own Rigidbody2D gets interpolation turned off, and
                // _hasLiftedPlayer records that it must be restored.
                if (collider.attachedRigidbody != null && collider.attachedRigidbody == GameUtil.PlayerObject.GetComponent<Rigidbody2D>())
                {
                    GameUtil.PlayerObject.GetComponent<Rigidbody2D>().interpolation = RigidbodyInterpolation2D.None;
                    _hasLiftedPlayer = true;
                }
            }
        }
    }

    protected override void EndSequence()
    {
        base.EndSequence();

        // Interpolation is restored only when the player was actually carried.
        if (_hasLiftedPlayer)
        {
            GameUtil.PlayerObject.GetComponent<Rigidbody2D>().interpolation = RigidbodyInterpolation2D.Interpolate;
        }
    }

    protected override void OnEnable()
    {
        _waitNextFixedUpdate = true;
        _liftStarted = false;
        _hasLiftedPlayer = false;

        base.OnEnable();
    }

    private void OnDisable()
    {
        // Reverses the collision ignores set when each collider boarded, for every collider under
        // every holder, including inactive ones.
        foreach (Collider2D collider in _liftedColliders)
        {
            foreach (GameObject go in _ignoreCollidersHoldersWhenOnLift)
            {
                foreach (Collider2D goCollider in go.GetComponentsInChildren<Collider2D>(true))
                {
                    Physics2D.IgnoreCollision(collider, goCollider, false);
                }
            }
        }

        if (_hasLiftedPlayer)
        {
            GameUtil.PlayerObject.GetComponent<Rigidbody2D>().interpolation = RigidbodyInterpolation2D.Interpolate;
        }

        _liftedColliders.Clear();

        // Restores the sorting layer recorded when the lift started.
        _liftSprite.CachedRenderer.sortingLayerName = _initialSortingLayer;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Colliders are gathered only before the lift starts and only from allowed layers;
        // List.Add does not check for duplicates, so a collider entering twice is listed twice,
        // and each exit removes one entry.
        if (!_liftStarted && _allowedCollisionLayers.Any(c => (int)c == collider.gameObject.layer))
        {
            _liftedColliders.Add(collider);

            foreach (GameObject go in _ignoreCollidersHoldersWhenOnLift)
            {
                foreach (Collider2D goCollider in go.GetComponentsInChildren<Collider2D>(true))
                {
                    Physics2D.IgnoreCollision(collider, goCollider, true);
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (!_liftStarted)
        {
            if (_allowedCollisionLayers.Any(c => (int)c == collider.gameObject.layer))
            {
                _liftedColliders.Remove(collider);

                foreach (GameObject go in _ignoreCollidersHoldersWhenOnLift)
                {
                    foreach (Collider2D goCollider in go.GetComponentsInChildren<Collider2D>(true))
                    {
                        Physics2D.IgnoreCollision(collider, goCollider, false);
                    }
                }
            }

            // Before the lift starts, the player leaving restores interpolation whether or not its
            // layer is allowed.
            if (collider.attachedRigidbody != null && collider.attachedRigidbody == GameUtil.PlayerObject.GetComponent<Rigidbody2D>())
            {
                GameUtil.PlayerObject.GetComponent<Rigidbody2D>().interpolation = RigidbodyInterpolation2D.Interpolate;
            }
        }
        else if (collider.attachedRigidbody != null && _liftedColliders.Contains(collider))
        {
            // After the lift starts, a carried body leaving the trigger is placed at the lift's
            // own transform position.
            collider.attachedRigidbody.position = transform.position;
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (_liftStarted)
        {
            // Once moving, any collider other than a gathered one on an allowed layer stops
            // colliding with _edgeCollider; the ignore stays set after the lift stops.
            if ((!_allowedCollisionLayers.Any(c => (int)c == coll.collider.gameObject.layer)) || !_liftedColliders.Contains(coll.collider))
            {
                Physics2D.IgnoreCollision(coll.collider, _edgeCollider, true);
            }
        }
    }
}
