/*
 * Cycles a suffix on a TextMesh and/or TMP text. Every _timeBetweenChange seconds of real time, it
 * replaces the current append with the next entry of _changingAppends. OnEnable strips whatever
 * append is left and starts again at entry 0. Update then advances the index, wrapping to 0 at the
 * end of the array. _usedIndex and _lastChangeTime are shared by both text targets, so the two
 * targets show the same append.
 */
using UnityEngine;

public class DynamicTextAppend : MonoBehaviour
{
    // ----------------
    // CONFIG
    // ----------------

    public float _timeBetweenChange = 1f;

    /// <summary>
    /// Suffixes shown one after another. Removal uses TrimEnd with the entry's characters, so any
    /// trailing run of those characters is stripped; for example, "..." removes every trailing dot.
    /// </summary>
    public string[] _changingAppends;

    // ----------------
    // REFERENCES
    // ----------------

    public TextMesh _textMesh;

    public TMPro.TMP_Text _textMeshPro;

    // ----------------
    // MEMBERS
    // ----------------
    private int _usedIndex;

    private float _lastChangeTime;

    private void OnEnable()
    {
        if (_textMesh != null)
        {
            // _usedIndex still holds the entry shown before the last disable, so that append is
            // removed before the index resets to entry 0.
            _textMesh.text = _textMesh.text.TrimEnd(_changingAppends[_usedIndex].ToCharArray());

            _lastChangeTime = Time.realtimeSinceStartup;
            _usedIndex = 0;

            _textMesh.text += _changingAppends[_usedIndex];
        }

        if (_textMeshPro != null)
        {
            _textMeshPro.text = _textMeshPro.text.TrimEnd(_changingAppends[_usedIndex].ToCharArray());

            _lastChangeTime = Time.realtimeSinceStartup;
            _usedIndex = 0;

            _textMeshPro.text += _changingAppends[_usedIndex];
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Uses unscaled real time, so the cycle keeps running while Time.timeScale is 0.
        if (Time.realtimeSinceStartup - _lastChangeTime > _timeBetweenChange)
        {
            if (_textMesh != null)
            {
                _textMesh.text = _textMesh.text.TrimEnd(_changingAppends[_usedIndex].ToCharArray());
            }

            if (_textMeshPro != null)
            {
                _textMeshPro.text = _textMeshPro.text.TrimEnd(_changingAppends[_usedIndex].ToCharArray());
            }

            _lastChangeTime = Time.realtimeSinceStartup;
            // With three appends, the index goes 0, 1, 2, 0.
            _usedIndex++;

            if (_usedIndex == _changingAppends.Length)
            {
                _usedIndex = 0;
            }

            if (_textMesh != null)
            {
                _textMesh.text += _changingAppends[_usedIndex];
            }

            if (_textMeshPro != null)
            {
                _textMeshPro.text += _changingAppends[_usedIndex];
            }
        }
    }
}
