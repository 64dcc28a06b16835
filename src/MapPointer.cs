/*
 * Places an arrow on the edge of the map mesh that points toward a permanent map icon, which it
 * finds through the game map by sprite name and index. Each LateUpdate builds a box around the map
 * camera position, sized to the camera's screen extents. If the target is inside the box, the
 * arrow object is hidden and the alternate object shown. Otherwise the target's direction is
 * scaled onto the perimeter of _mapMesh's bounds and the arrow is rotated toward it. OnEnable
 * resolves the target once and calls LateUpdate at once, so the arrow is placed on its first
 * frame.
 */
using UnityEngine;

public class MapPointer : MonoBehaviour
{
    public string _targetSpriteName;
    public int _index;
    public MeshRenderer _mapMesh;
    public GameObject _enablePointer;
    public GameObject _disablePointer;
    public float _borderMargin = 50f;
    tk2dBaseSprite _pointOn;

    tk2dCamera _mapCamera;

    void OnEnable()
    {
        if (_mapCamera == null)
        {
            _mapCamera = GameUtil.MapCamera.GetComponent<tk2dCamera>();
        }
        _pointOn = GameUtil.GameMap.GetPermanentIcon(_targetSpriteName, _index);
        tk2dSprite pointer = GetComponentInChildren<tk2dSprite>();
        if (pointer)
        {
            // Makes the child sprite fully transparent and keeps its RGB.
            pointer.color = new Color(pointer.color.r, pointer.color.g, pointer.color.b, 0f);
        }

        // With no matching icon, LateUpdate does nothing further, so this disabled state stays.
        _enablePointer.SetActive(_pointOn != null);
        _disablePointer.SetActive(!_enablePointer.activeSelf);

        LateUpdate();
    }

    void LateUpdate()
    {
        if (_mapCamera == null)
        {
            _mapCamera = GameUtil.MapCamera.GetComponent<tk2dCamera>();
        }

        if (_pointOn != null)
        {
            // Takes the target's z so that Contains and ClosestPoint compare only x and y; the box
            // is 1 deep around it.
            Vector3 mapCenter = new Vector3(_mapCamera.transform.position.x, _mapCamera.transform.position.y, _pointOn.transform.position.z);

            // Bounds takes a full size, so subtracting _borderMargin keeps the clamped point
            // margin/2 inside each edge. Example: width 800 and margin 50 give x extents of 375
            // instead of 400.
            Bounds mapBoundsOffset = new Bounds(mapCenter, new Vector3(_mapCamera.ScreenExtents.width - _borderMargin, _mapCamera.ScreenExtents.height - _borderMargin, 1f));
            Vector3 pointerPos = mapBoundsOffset.ClosestPoint(_pointOn.transform.position);

            Bounds mapBounds = new Bounds(mapCenter, new Vector3(_mapCamera.ScreenExtents.width, _mapCamera.ScreenExtents.height, 1f));
            if (mapBounds.Contains(_pointOn.transform.position))
            {
                _enablePointer.SetActive(false);
                _disablePointer.SetActive(true);
            }
            else
            {
                Vector3 pointerDirection = pointerPos - mapBounds.center;
                // Divides by the unshrunk extents, so each component stays within about ±1.
                // Example: a point clamped 375 right of center, with extents 400, gives x 0.9375,
                // which places the arrow 93.75% of the way to the mesh's right edge.
                pointerDirection = new Vector3(pointerDirection.x / mapBounds.extents.x, pointerDirection.y / mapBounds.extents.y, 0f);
                Bounds pointerMeshBounds = _mapMesh.bounds;
                Vector3 meshPerimeterPos = pointerMeshBounds.center + new Vector3(pointerDirection.x * pointerMeshBounds.extents.x, pointerDirection.y * pointerMeshBounds.extents.y, 0f);
                meshPerimeterPos.z = transform.position.z;

                transform.position = meshPerimeterPos;
                // Turns the sprite's down axis to face from the clamped point toward the real
                // target.
                transform.rotation = Quaternion.FromToRotation(Vector2.down, (Vector2)(_pointOn.transform.position - pointerPos));

                _enablePointer.SetActive(true);
                _disablePointer.SetActive(false);
            }
        }
    }
}
