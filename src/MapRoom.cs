/*
 * Draws a map room as two octagon MapRectangles: a center inset by _borderSize and a full-size
 * border. Runs in edit mode. UpdateMapRoom pushes sizes and corner sizes into both shapes,
 * rebuilds them (reinitializing on this instance's first call), then recolors both meshes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapRoom : MonoBehaviour
{
    public float _borderSize = 0.1f;
    public float _cornerSize = 0.1f;
    public Vector2 _size = new Vector2(1f, 1f);
    public Color _color = Color.white;
    public Color _outlineColor = Color.black;
    public MapRectangle _center;
    public MapRectangle _border;
    bool _isInitialized;

    public void UpdateMapRoom()
    {
        _center._cornerSize = _cornerSize;
        _center.size = _size - Vector2.one * _borderSize;
        _border.size = _size;
        // Scales the border's corner so its cut grows with the border. Example: size (2,1) and
        // border 0.1 give a center of (1.9,0.9); the ratios average about 1.082, which squared is
        // about 1.17, so a corner of 0.1 becomes about 0.117.
        float cornerMultiplier = (_border.size.x / _center.size.x + _border.size.y / _center.size.y) * 0.5f;
        _border._cornerSize = _cornerSize * cornerMultiplier * cornerMultiplier;
        
        MeshFilter centerMeshFilter = _center.GetComponent<MeshFilter>();
        MeshFilter borderMeshFilter = _border.GetComponent<MeshFilter>();
        // The size setters above rebuilt with stale corner sizes; these calls rebuild with the
        // corner sizes just assigned.
        _center.UpdateRectangle(!_isInitialized);
        _border.UpdateRectangle(!_isInitialized);
        // Play mode edits the per-renderer mesh instance, while edit mode edits the shared mesh.
        GameUtil.ChangeMeshColor(Application.isPlaying ? centerMeshFilter.mesh : centerMeshFilter.sharedMesh, _color);
        GameUtil.ChangeMeshColor(Application.isPlaying ? borderMeshFilter.mesh : borderMeshFilter.sharedMesh, _outlineColor);
        _isInitialized = true;
    }
}
