/*
 * Start records the sprite's current colour, then either applies _newColor at once when
 * _changeTime is zero or has Update fade linearly from the old colour to the new one over
 * _changeTime seconds.
 */
using UnityEngine;

public class ChangeColorOnStart : MonoBehaviour
{
    public SpriteRenderer _sprite;
    public Color _newColor;
    public float _changeTime;

    Color _oldColor;
    float _changeTimer;

    // Use this for initialization
    void Start()
    {
        _oldColor = _sprite.color;

        // A negative _changeTime takes the else branch, but the timer stays below zero, so Update
        // never changes the colour.
        if (_changeTime == 0)
        {
            _sprite.color = _newColor;
        }
        else
        {
            _changeTimer = _changeTime;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_changeTimer > 0)
        {
            _changeTimer -= Time.deltaTime;
            _changeTimer = Mathf.Max(_changeTimer, 0);
            // The ratio runs from 1 to 0, so the colour starts at the old value and ends at the
            // new one. For example, a 2 s change with 1 s left gives the midpoint.
            _sprite.color = Color.Lerp(_newColor, _oldColor, _changeTimer / _changeTime);
        }
    }
}
