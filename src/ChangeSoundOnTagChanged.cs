/*
 * Switches the sounds the audio manager uses for one sound name according to the floor type and
 * layer reported by a watched collider. Start builds a lookup keyed by the floor tag name joined
 * with the layer number from the inspector array. Each ChangedFloorType event then looks up that
 * key and passes the matching sound list to the audio manager. If the tag is the "other" floor or
 * has no entry, the last applied list is removed instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeSoundOnTagChanged : MonoBehaviour
{
    [System.Serializable]
    public class TagLayerSounds
    {
        public FloorType _tag;
        public LayerType _layer = LayerType.LEVEL_BOUND;
        public List<string> _soundsName;
    }

    public string _soundToChange;
    public TagLayerSounds[] soundsDictionary;
    public FloorTagWatcher _watchedCollider;
    public AudioManager _audioManager;

    private Dictionary<string, TagLayerSounds> _soundsDictionary = new Dictionary<string, TagLayerSounds>();
    private string _otherFloorTag;
    private TagLayerSounds _lastDynamicSounds;


    void Start()
    {
        foreach (TagLayerSounds sounds in soundsDictionary)
        {
            string tagToCheck;
            GameUtil.FloorTypeNameMapping.TryGetValue(sounds._tag, out tagToCheck);
            if (tagToCheck != string.Empty)
            {
                // Two entries with the same tag and layer produce the same key, and Dictionary.Add
                // throws on the second.
                _soundsDictionary.Add(GetUniqueKey(tagToCheck, (int)sounds._layer).ToString(), sounds);
            }
            else
            {
                Debug.LogError("This floor type is not identified");
            }
        }
        GameUtil.FloorTypeNameMapping.TryGetValue(FloorType.OTHER, out _otherFloorTag);
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled component stops
        // reacting to floor changes.
        _watchedCollider.ChangedFloorType += OnTagChanged;
    }

    void OnDisable()
    {
        _watchedCollider.ChangedFloorType -= OnTagChanged;
    }

    public void OnTagChanged(string newTag, int layer)
    {
        if (newTag != _otherFloorTag)
        {
            string uniqueKey = GetUniqueKey(newTag, layer);
            TagLayerSounds tagLayerSounds;
            _soundsDictionary.TryGetValue(uniqueKey, out tagLayerSounds);

            if (tagLayerSounds != null)
            {
                _audioManager.ChangeDynamicSound(_soundToChange, tagLayerSounds._soundsName);
                // Remembered so that a later unknown or "other" tag removes exactly this list.
                _lastDynamicSounds = tagLayerSounds;
            }
            else
            {
                RemoveLastDynamicSound();
            }
        }
        else
        {
            RemoveLastDynamicSound();
        }
    }

    private string GetUniqueKey(string tag, int layer)
    {
        // Example: tag "Grass" on layer 3 gives the key "Grass3".
        return tag + layer.ToString();
    }

    private void RemoveLastDynamicSound()
    {
        // The reference is kept after removal, so repeated removals send the same list again.
        if (_lastDynamicSounds != null)
        {
            _audioManager.RemoveDynamicSound(_soundToChange, _lastDynamicSounds._soundsName);
        }
    }
}
