using UnityEngine;
using tk2dRuntime;
using tk2dRuntime.TileMap;

// change the orientation of a gameobject to match the slope beneath it; used for the spike vaults

public class RotateToMatchSlope : MonoBehaviour {

    public Collider2D _rotateWhenColliding;
    public GameObject _objectToRotate;
    public bool _onlyCheckFirstHit;
    public tk2dSprite _mirrorSpriteHorizontalFlip;


    public float _rayLength = 1.0f;
    public float _rotationSpeed = 1000.0f;

    public Vector2 _rayDirection = Vector2.down;

    RaycastHit2D[] _hits = new RaycastHit2D[10];
    void Update()
    {
        Quaternion rotation = Quaternion.identity;
        // When no collider is assigned, the check always runs; otherwise it runs only while that
        // collider touches something.
        if (_rotateWhenColliding == null || _rotateWhenColliding.IsTouchingLayers()) // vaults are supposed to check for contacts with the floor
        {

            Vector2 rayDrawDirection = _rayDirection;
            if(_mirrorSpriteHorizontalFlip != null && _mirrorSpriteHorizontalFlip.FlipX)
            {
                // The ray is mirrored when the sprite is flipped, so it aims the same way relative
                // to the sprite.
                rayDrawDirection.x = -rayDrawDirection.x;
            }
            Vector2 startPosition = transform.position;
            // Results are written into a fixed buffer of 10, so any hits beyond that are dropped.
            int resultCount =  Physics2D.RaycastNonAlloc(startPosition, rayDrawDirection, _hits, _rayLength, GameUtil.GetLayerMaskFromLayer((int)LayerType.PLAYER_ATTACK));
            // the first collider that is not the object itself will determine its rotation
            if (resultCount > 0)
            {
                bool isTouchingSelf = false;
                for (int i = 0; i < resultCount; ++i)
                {
                    var hit = _hits[i];
                    // A normal exactly opposite the unflipped ray direction is treated as the
                    // object hitting itself, which leaves the rotation at identity.
                    if (hit.normal == -_rayDirection)
                    {
                        isTouchingSelf = true;
                        break;
                    }
                    if (_onlyCheckFirstHit)
                        break;
                }

                // The rotation always uses the first hit's normal, even when later hits were the
                // ones examined.
                if (!isTouchingSelf)
                    rotation = Quaternion.FromToRotation(-rayDrawDirection, _hits[0].normal);
            }
        }

        // Interpolate towards new rotation
        if (_objectToRotate.transform.localRotation != rotation)
        {
            // Degrees per second, so 1000 reaches any angle in about 0.18 s.
            _objectToRotate.transform.localRotation = Quaternion.RotateTowards(_objectToRotate.transform.localRotation, rotation, _rotationSpeed * Time.deltaTime);
        }
    }
}
