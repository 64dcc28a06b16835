/*
 * Builds an octagon: a rectangle of _size centered on the origin with each corner cut by
 * _cornerSize. It writes the shape into a PolygonCollider2D and has CreateMeshFromPolygonCollider
 * build a mesh from it. Setting size rebuilds at once, but callers that assign _cornerSize
 * directly must call UpdateRectangle.
 */
using UnityEngine;

public class MapRectangle : MonoBehaviour
{
    public Vector2 _size = new Vector2(10f, 10f);
    public float _cornerSize = 1f;
    public PolygonCollider2D _polygonCollider;
    CreateMeshFromPolygonCollider _meshCreator;

    public Vector2 size
    {
        get
        {
            return _size;
        }
        set
        {
            _size = value;
            UpdateRectangle(false);
        }
    }

    public void UpdateRectangle(bool newObject = false)
    {
        // Looks for the mesh creator on this object, otherwise adds one to the collider's object,
        // then caches it.
        if (_meshCreator == null)
        {
            _meshCreator = gameObject.GetComponent<CreateMeshFromPolygonCollider>();
            if (_meshCreator == null)
            {
                _meshCreator = _polygonCollider.gameObject.AddComponent<CreateMeshFromPolygonCollider>();
            }
        }

        if (newObject)
        {
            _meshCreator.Reinitialize();
        }

        // The points run clockwise from the bottom edge. Example: size 10x10 with corner 1 gives a
        // first point of (1,0)-(5,5) = (-4,-5).
        Vector2 halfSize = _size * 0.5f;
        Vector2[] points = new Vector2[8];
        int index = 0;
        points[index++] = new Vector2(_cornerSize, 0f) - halfSize;
        points[index++] = new Vector2(0f, _cornerSize) - halfSize;
        points[index++] = new Vector2(0f, _size.y - _cornerSize) - halfSize;
        points[index++] = new Vector2(_cornerSize, _size.y) - halfSize;
        points[index++] = new Vector2(_size.x - _cornerSize, _size.y) - halfSize;
        points[index++] = new Vector2(_size.x, _size.y - _cornerSize) - halfSize;
        points[index++] = new Vector2(_size.x, _cornerSize) - halfSize;
        points[index++] = new Vector2(_size.x - _cornerSize, 0f) - halfSize;

        _polygonCollider.points = points;
        _meshCreator.CreateMesh(false, _polygonCollider);
    }
}
