/*
 * Shows a random entry from _potentialTexts, with _prefix prepended and optionally localized, on
 * enable and then every _timeBetweenHints seconds. _showedHintIndexes keeps the picked indexes, so
 * entries do not repeat until all have been shown. Disabling clears that history.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class SelectRandomTextOnEnable : MonoBehaviour {

    public bool _isLocalized = true;

    [Tooltip("Time in seconds between 2 texts")]
    public float _timeBetweenHints = 30f;

    /// <summary>
    /// Prepended before localization, so prefix plus entry forms the lookup key.
    /// </summary>
    public string _prefix;
    public string[] _potentialTexts;

    // ----------------
    // MEMBERS
    // ----------------
    private float _lastUpdateTime;
    private List<int> _showedHintIndexes = new List<int>();
    
    // ----------------
    // REFERENCES
    // ----------------

    public TextMesh _text;
    public TMP_Text _textmeshPro;
    
    void OnEnable ()
    {
        UpdateText();
    }

    void OnDisable()
    {
        _showedHintIndexes.Clear();
    }

    void Update ()
    {
        if (_lastUpdateTime < Time.realtimeSinceStartup - _timeBetweenHints)
        {
            UpdateText();
        }
    }

    private void UpdateText()
    {
        int pickedIndex = Random.Range(0, _potentialTexts.Length);
        // Redraws only while some index is still unshown; once the history covers the array
        // length, the first draw is kept.
        while (_showedHintIndexes.Contains(pickedIndex) && _showedHintIndexes.Count < _potentialTexts.Length)
        {
            pickedIndex = Random.Range(0, _potentialTexts.Length);
        }

        _showedHintIndexes.Add(pickedIndex);

        var text = _prefix + _potentialTexts[pickedIndex];
        
        if (_isLocalized)
        {
            text = GameUtil.LocalizeText(text);
        }
		
		if (_text != null)
		{
			// Clearing first means the next assignment never sets the same string as the current
			// text.
			_text.text = string.Empty;
			_text.text = text;
		}

        if (_textmeshPro != null)
        {
            _textmeshPro.text = string.Empty;
			_textmeshPro.text = text;
        }
        
        _lastUpdateTime = Time.realtimeSinceStartup;
    }
}
