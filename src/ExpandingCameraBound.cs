/*
 * Every physics step casts four rays from this object, to the right, left, up and down, each up to
 * _maxSize long against _mask. Each ray's hit point becomes an edge of the box, or the full-length
 * end point when the ray hits nothing. The resulting box is written into the inherited
 * _cameraBounds, expressed relative to this object's position.
 */
using UnityEngine;

public class ExpandingCameraBound : CameraBounds
{
    public LayerMask _mask;
    public float _maxSize;

    private void FixedUpdate()
    {      
        Vector2 rightDest;
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.right, _maxSize, _mask);
        rightDest = hit.collider == null ? (Vector2)transform.position + Vector2.right * _maxSize : hit.point;

        Vector2 leftDest;
        hit = Physics2D.Raycast(transform.position, Vector2.left, _maxSize, _mask);
        leftDest = hit.collider == null ? (Vector2)transform.position + Vector2.left * _maxSize : hit.point;

        Vector2 upDest;
        hit = Physics2D.Raycast(transform.position, Vector2.up, _maxSize, _mask);
        upDest = hit.collider == null ? (Vector2)transform.position + Vector2.up * _maxSize : hit.point;

        Vector2 downDest;
        hit = Physics2D.Raycast(transform.position, Vector2.down, _maxSize, _mask);
        downDest = hit.collider == null ? (Vector2)transform.position + Vector2.down * _maxSize : hit.point;


        // Min and max are offsets from the transform. For example, at x=5 with a wall hit at x=8
        // and no hit to the left with _maxSize 10, the x range is -10 to 3.
        _cameraBounds.SetMinMax(new Vector3(leftDest.x, downDest.y, 0) -transform.position, new Vector3(rightDest.x, upDest.y, 0) -transform.position);
    }
}
