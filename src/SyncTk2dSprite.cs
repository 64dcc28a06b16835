/*
 * Mirrors a leader tk2d sprite onto this object's sprite. It uses the first collection in
 * _possibleData whose name starts with the leader collection's name, and within it the frame with
 * the same sprite name. LateUpdate resyncs when the leader's id, x flip or collection changes, or
 * when the leader is hidden while this copy shows. Without a match this copy is hidden, except
 * that _keepLastValidFrame keeps the previous frame when only the frame is missing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class SyncTk2dSprite : MonoBehaviour
{
    public List<tk2dSpriteCollectionData> _possibleData = new List<tk2dSpriteCollectionData>();
    public tk2dBaseSprite _leaderSprite;
    public bool _keepLastValidFrame;

    private tk2dBaseSprite _sprite;
   
    private MeshRenderer _renderer;
    /// <summary>
    /// The value -1 never equals a real sprite id, so it forces a resync on the next LateUpdate.
    /// </summary>
    private int _lastId;
    private bool _lastFlip;
    private tk2dSpriteCollectionData _lastCollection;

    private tk2dSpriteAnimator _leaderAnimator;
    private bool _isVisible;
    /// <summary>
    /// Maps each leader collection to its match; misses are stored as null so the name search is
    /// not repeated.
    /// </summary>
    private Dictionary<tk2dSpriteCollectionData, tk2dSpriteCollectionData> _dataMatch = new Dictionary<tk2dSpriteCollectionData, tk2dSpriteCollectionData>();

    void Start()
    {
        _sprite = GetComponent<tk2dBaseSprite>();
        _renderer = _sprite.GetComponentInChildren<MeshRenderer>();
        // Null entries are dropped first because the name search reads every entry.
        _possibleData.RemoveAll(d => d == null);
        UpdateSprite(_leaderSprite);
        // Reset after the first sync so the first LateUpdate resyncs as well.
        _lastId = -1;

        foreach (var dat in _possibleData)
        {
            dat.Init();
        }

        _leaderAnimator = _leaderSprite.GetComponent<tk2dSpriteAnimator>();
    }

    void OnBecameVisible()
    {
        _isVisible = true;
    }

    void OnBecameInvisible()
    {
        _isVisible = false;
    }

    void LateUpdate()
    {
        // don't update if hidden. Same conditions if it is animated
        if (_leaderSprite != null && (_isVisible || _leaderAnimator == null || _leaderAnimator.isVisible))
        {
            // If the sprite changed, we update it
            if (_leaderSprite.spriteId != _lastId || _leaderSprite.FlipX != _lastFlip || _leaderSprite.Collection != _lastCollection || (!_leaderSprite.GetComponent<MeshRenderer>().enabled && _renderer.enabled))
            {
                UpdateSprite(_leaderSprite);
            }
        }
    }

    private void UpdateSprite(tk2dBaseSprite leaderSprite)
    {
        if (_leaderSprite != null)
        {
            // Hide if not visible
            if (!_leaderSprite.gameObject.activeInHierarchy || !_leaderSprite.GetComponent<MeshRenderer>().enabled)
            {
                _renderer.enabled = false;
                // Force a resync once the leader is shown again.
                _lastId = -1;
                return;
            }

            tk2dSpriteCollectionData curData;
            if (_dataMatch.ContainsKey(_leaderSprite.Collection))
            {
                curData = _dataMatch[_leaderSprite.Collection];
            }
            else
            {
                // The first match wins, so the order of _possibleData decides when several names
                // share the prefix.
                curData = _possibleData.FirstOrDefault(d => d.spriteCollectionName.StartsWith(_leaderSprite.Collection.spriteCollectionName));
                _dataMatch.Add(_leaderSprite.Collection, curData);
            }

            if (curData != null)
            {
                int targetSpriteId = curData.GetSpriteIdByName(_leaderSprite.CurrentSprite.name, -1);
                if (targetSpriteId != -1)
                {
                    _renderer.enabled = true;
                    _sprite.SetSprite(curData, targetSpriteId);
                    _sprite.FlipX = _leaderSprite.FlipX;
                    _sprite.FlipY = _leaderSprite.FlipY;
                }
                else
                {
                    if (!_keepLastValidFrame)
                        _renderer.enabled = false;
                }
            }
            else
            {
                _renderer.enabled = false;
            }

            // These are recorded even when nothing was shown, so an unmatched frame is not
            // searched again every frame.
            _lastId = _leaderSprite.spriteId;
            _lastFlip = _leaderSprite.FlipX;
            _lastCollection = _leaderSprite.Collection;
        }
    }
}
