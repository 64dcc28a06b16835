/*
 * Grows or shrinks the local scale each frame by _scaleSpeed per second on all three axes,
 * stopping once x or y reaches the configured maximum or minimum.
 */
using UnityEngine;

public class ChangeScaleOverTime : MonoBehaviour
{

    public bool _decreaseScaleInstead;

    public float _scaleSpeed = 0.5f;

    public Vector3 _minScale = Vector2.one, _maxScale = Vector2.one;

    void Update()
    {
        if (_decreaseScaleInstead)
        {
            // Both x and y must still be above the minimum; z changes too but is never checked,
            // and the last step can pass the limit by one frame's change.
            if (transform.localScale.x > _minScale.x && transform.localScale.y > _minScale.y)
            {
                transform.localScale -= new Vector3(1, 1, 1) * Time.deltaTime * _scaleSpeed;
            }
        }
        else
        {
            if (transform.localScale.x < _maxScale.x && transform.localScale.y < _maxScale.y)
            {
                transform.localScale += new Vector3(1, 1, 1) * Time.deltaTime * _scaleSpeed;
            }
        }
    }

}
