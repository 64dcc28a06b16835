/*
 * Spreads spawns evenly along the segment between two transforms, moving 1/(count-1) further per
 * call and wrapping back to the start after the end point.
 */
using UnityEngine;

public class LineObjectSpawner : WorldObjectSpawner
{
    public Transform _startPosition;
    public Transform _endPosition;
    private float _lineProgress;
    public int _elementPerLine = -1;

    protected override Vector3 GetSpawnPosition ()
    {
        Vector3 position = Vector3.Lerp(_startPosition.position, _endPosition.position, _lineProgress);
        // With 5 per line the positions go 0, 0.25, 0.5, 0.75, 1, then 1.25 resets to 0;
        // _elementPerLine overrides only when positive.
        _lineProgress += 1f / ((_elementPerLine > 0 ? _elementPerLine : _nbElementPerSpawn) - 1);
        if (_lineProgress > 1.0f)
            _lineProgress = 0.0f;
        return position;
    }
}
