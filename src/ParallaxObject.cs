/*
 * Each LateUpdate places the object at its starting offset from _parallaxCenter, plus the camera's
 * offset from that center scaled per axis by _parallaxRate. When _scaleParallaxRate is positive,
 * the object's scale also shrinks with a blend of the camera zoom. With a positive
 * _disableDistance, a coroutine started in Start repeatedly turns each child tk2d sprite's
 * MeshRenderer on or off by how close the player is to it. That loop spreads its work over frames
 * and sleeps between passes.
 */
using UnityEngine;
using System.Collections;

public class ParallaxObject : MonoBehaviour
{
    public Transform _parallaxCenter;
    public Vector2 _parallaxRate;
    public float _scaleParallaxRate;

    public float _disableDistance = -1;
    public bool _removeIntialCheckDelay;

    /// <summary>
    /// One cached 0.05 s wait is reused between visibility passes instead of allocating a new one
    /// each loop.
    /// </summary>
    WaitForSeconds _wait = new WaitForSeconds(0.05f);
    Vector3 _deltaFromCenter;
    Vector3 _initialScale;
    tk2dBaseSprite[] _sprites;
    Transform _cameraTransform;

    void Start()
    {
        _deltaFromCenter = transform.position - _parallaxCenter.position;
        _initialScale = transform.localScale;
        _sprites = GetComponentsInChildren<tk2dBaseSprite>();

        _cameraTransform = Camera.main.transform;

        if (_disableDistance > 0)
        {
            StartCoroutine("ToggleSprites");
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    void LateUpdate()
    {
        Vector2 delta = _cameraTransform.position - _parallaxCenter.position;
        // For example, with a rate of (0.5, 0) and the camera 10 units right of the center, the
        // object sits 5 units right of its starting offset and does not move vertically.
        transform.position = _parallaxCenter.position + _deltaFromCenter + new Vector3(delta.x * _parallaxRate.x, delta.y * _parallaxRate.y);

        if (_scaleParallaxRate > 0)
        {
            // Mathf.Lerp clamps the rate to 0..1. With a rate of 0.5 and zoom 2, the divisor is
            // 1.5, so the scale becomes two thirds of the initial scale.
            transform.localScale = _initialScale / Mathf.Lerp(1, GameUtil.ExplorationCamera.ZoomFactor, _scaleParallaxRate);
        }
    }

    IEnumerator ToggleSprites()
    {
        if (!_removeIntialCheckDelay)
        {
            // A random delay of up to 0.05 s staggers objects so they don't all run their checks
            // on the same frame.
            yield return new WaitForSeconds(Random.value * 0.05f);
        }
        
        while (true)
        {
            float startTime = Time.realtimeSinceStartup;
            foreach (tk2dBaseSprite sprite in _sprites)
            {
                    // bounds are distorded in x if size is not square
                    Vector3 boundSize = sprite.GetBounds().size;
                    // Both axes take the larger side, which makes the test box square before it is
                    // scaled to world size.
                    boundSize.x = Mathf.Max(boundSize.x, boundSize.y);
                    boundSize.y = boundSize.x;

                    boundSize.Scale(sprite.transform.lossyScale);

                    Bounds adjustedBounds = new Bounds(sprite.transform.position, boundSize);
                    float distance = adjustedBounds.SqrDistance(GameUtil.PlayerObject.transform.position);

                    // Squared distances are compared to avoid a square root, and SqrDistance is
                    // zero when the player is inside the bounds.
                    if (distance < _disableDistance * _disableDistance)
                    {
                        sprite.GetComponent<MeshRenderer>().enabled = true;
                    }
                    else
                    {
                        sprite.GetComponent<MeshRenderer>().enabled = false;
                    }

                // Once the sprites handled since the last yield have used more than 0.1 ms of real
                // time, the rest of the pass waits for the next frame.
                if (Time.realtimeSinceStartup - startTime > 1.0f / 10000)
                {
                    yield return null;
                    startTime = Time.realtimeSinceStartup;
                }
            }
            yield return _wait;
        }
    }
   
}
