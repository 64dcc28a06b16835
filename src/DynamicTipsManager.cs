/*
 * Picks a random tip key from every category whose required save flags are all set, localizes it
 * and writes it to _tmp. It repeats this every _timeBetweenTips seconds unless _staticTips is set.
 * _showedHints holds hash codes of tips already shown, so a tip does not repeat until every
 * available tip has been used. AddTipToCategory and RemoveTipFromCategory edit the category lists,
 * and the change is seen on the next pick.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class DynamicTipsManager : MonoBehaviour
{
    [System.Serializable]
    public class TipsCategory
    {
        public string _name;
        public List<string> _tipsLocalizedKey = new List<string>();
        /// <summary>
        /// Every flag here must be set in the current save for the category's tips to be offered.
        /// </summary>
        public List<GameFlag> _flagsRequired = new List<GameFlag>();
    }

    // ----------------
    // CONFIG
    // ----------------
    [Tooltip("Time in seconds between 2 texts")]
    public float _timeBetweenTips = 30f;

    /// <summary>
    /// When true, a tip is chosen only on enable.
    /// </summary>
    public bool _staticTips;

    public TipsCategory[] _tipsCategories;

    // ----------------
    // MEMBERS
    // ----------------
    private float _lastUpdateTime;

    /// <summary>
    /// Stores hash codes of shown tip keys rather than indexes, since the candidate list is rebuilt
    /// on each pick.
    /// </summary>
    private List<int> _showedHints = new List<int>();

    // ----------------
    // REFERENCES
    // ----------------
    public TMP_Text _tmp;
    
    private void OnEnable()
    {
        UpdateText();
    }

    private void Update()
    {
        // True once more than _timeBetweenTips seconds of real time have passed since the last
        // pick.
        if (_staticTips == false && _lastUpdateTime < Time.realtimeSinceStartup - _timeBetweenTips)
        {
            UpdateText();
        }
    }

    private void UpdateText()
    {
        List<string> tips = new List<string>();
        foreach (var category in _tipsCategories)
        {
            var valid = true;
            foreach (var flag in category._flagsRequired)
            {
                if (SaveManager.GetInstance().currentSaveGame.HasFlag(flag) == false)
                {
                    valid = false;
                    break;
                }
            }
             
            if (valid)
            {
                tips.AddRange(category._tipsLocalizedKey);
            }
        }

        // Drops keys that appear in more than one valid category.
        tips = new List<string>(new HashSet<string>(tips));

        // Once the history is as large as the candidate list, a new round starts.
        if (_showedHints.Count >= tips.Count)
        {
            _showedHints.Clear();
        }

        int potentialHintIndex = Random.Range(0, tips.Count);
        var potentialHint = tips[potentialHintIndex];
        // Shown candidates are removed from the local list, so each redraw chooses among fewer
        // keys; Random.Range excludes its upper bound.
        while (_showedHints.Contains(potentialHint.GetHashCode()))
        {
            tips.RemoveAt(potentialHintIndex);
            potentialHintIndex = Random.Range(0, tips.Count);
            potentialHint = tips[potentialHintIndex];
        }

        _showedHints.Add(potentialHint.GetHashCode());

        if (_tmp != null) GameUtil.GlyphsManager.SetLocalizedTextWithGlyph(GameUtil.LocalizeText(potentialHint), _tmp);

        _lastUpdateTime = Time.realtimeSinceStartup;
    }

    public void AddTipToCategory(string categoryName, string tipKey)
    {
        for (int i = 0; i < _tipsCategories.Length; i++)
        {
            // Every category with a matching name is changed, not only the first.
            if (_tipsCategories[i]._name == categoryName)
            {
                _tipsCategories[i]._tipsLocalizedKey.Add(tipKey);
            }
        }
    }

    public void RemoveTipFromCategory(string categoryName, string tipKey)
    {
        for (int i = 0; i < _tipsCategories.Length; i++)
        {
            if (_tipsCategories[i]._name == categoryName)
            {
                _tipsCategories[i]._tipsLocalizedKey.Remove(tipKey);
            }
        }

    }
}
