/*
 * Activates one list of objects and deactivates another when the current save game's difficulty
 * equals _difficulty, the reverse otherwise, re-evaluating on each difficulty change while
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class DifficultyEnable : MonoBehaviour {

    public Difficulty _difficulty;
    public List<GameObject> _enableObjects = new List<GameObject>();
    public List<GameObject> _disableObjects = new List<GameObject>();

    void OnEnable() {
        SaveManager.GetInstance().currentSaveGame.DifficultyChanged += OnDifficultyChanged;

        // Applied once on enable because the event reports only later changes; null list entries
        // are skipped.
        OnDifficultyChanged(SaveManager.GetInstance().currentSaveGame.difficulty);
    }

    void OnDisable()
    {
        SaveManager.GetInstance().currentSaveGame.DifficultyChanged -= OnDifficultyChanged;
    }

    void OnDifficultyChanged(Difficulty difficulty)
    {
        bool isInDifficulty = _difficulty == difficulty;

        foreach (var enableObject in _enableObjects)
        {
            if (enableObject != null) enableObject.SetActive(isInDifficulty);
        }

        foreach (var disableObject in _disableObjects)
        {
            if (disableObject != null) disableObject.SetActive(!isInDifficulty);
        }
    }
}
