/*
 * Activates objects as the parent body's downward speed reaches each listed fall speed. OnEnable
 * hides all of them and resets the recorded fastest fall. FixedUpdate keeps the lowest vertical
 * velocity seen and turns on every pair whose speed has been reached. Objects are only ever turned
 * on here, so they stay active until the next enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class VerticalSpeedToggle : MonoBehaviour
{

    public Rigidbody2D _rigidbody;

    public List<GameObjectFallSpeedPair> _pairs = new List<GameObjectFallSpeedPair>();

    private float _fallSpeed;



    [System.Serializable]
    public class GameObjectFallSpeedPair
    {
        public float fallSpeed;
        public GameObject gameObject;
    }

    void Reset()
    {
        // Unity calls Reset in the editor when the component is added or reset, filling the
        // rigidbody from this object or its parents.
        _rigidbody = GetComponentInParent<Rigidbody2D>();
    }

    void Start()
    {
        _pairs.Sort(
            (a, b) =>
            {
                return b.fallSpeed.CompareTo(a.fallSpeed);
            }
        );
    }

    void OnEnable()
    {
        _fallSpeed = 0;
        foreach (GameObjectFallSpeedPair pair in _pairs)
        {
            pair.gameObject.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        // Velocity y is negative when falling, so Min keeps the fastest fall seen, e.g. -3, then
        // -8, then -2 keeps -8.
        _fallSpeed = Mathf.Min(_fallSpeed, _rigidbody.velocity.y);

        foreach (GameObjectFallSpeedPair pair in _pairs)
        {
            // fallSpeed is positive downward, so a value of 5 fires once the body has moved at y
            // velocity -5 or lower.
            if (-pair.fallSpeed >= _fallSpeed)
            {
                pair.gameObject.SetActive(true);
            }
        }
    }
}
