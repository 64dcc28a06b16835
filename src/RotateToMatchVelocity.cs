/*
 * Turns an object to face along its parent Rigidbody2D's velocity, measured from _baseDirection.
 * Start, and OnEnable after Start has run, apply a first rotation directly to the transform.
 * Update then applies later rotations through the rigidbody's angle, or only to the sprite when
 * _onlyRotateSprite is set. Optionally, when moving against the base direction, the angle is
 * measured from the reversed base and the sprite is flipped horizontally. OnDisable resets the
 * transform that was rotated.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class RotateToMatchVelocity : MonoBehaviour
{
    [FormerlySerializedAs("_flipWhenGoingOpposed")]
	public bool _inverseRotationWhenOpposed = false;
    public bool _flipWhenDirectionOpposed = false;
    public tk2dSprite _sprite;
    public Vector2 _baseDirection = Vector2.right;
    public bool _onlyRotateSprite = false;

    private Rigidbody2D _rigidbody;
    /// <summary>
    /// Keeps OnEnable from running the first-update path before Start has done so.
    /// </summary>
    private bool _isInit = false;

	void Start()
	{
        UpdateRotation(true);
        _isInit = true;
	}

    void OnEnable()
    {
        if (_isInit)
        {
            UpdateRotation(true);
        }
    }

    public void UpdateRotation(bool isFirstUpdate)
    {
        if (_rigidbody == null)
        {
            // Looked up on first use and cached, and a missing parent rigidbody makes the velocity
            // read below throw.
            _rigidbody = GetComponentInParent<Rigidbody2D>();
        }

        Quaternion q = Quaternion.identity;
        Vector2 velocity = _rigidbody.velocity;

        // Hack to rotate asteroids the right way. Offset the start velocity.
        if (isFirstUpdate && Vector2.Dot(_rigidbody.velocity, _baseDirection) < -0.99f)
        {
            // The dot uses the raw velocity, so any opposed velocity of enough size triggers this,
            // e.g. (-5, 0) against base (1, 0) gives -5 and becomes (-4.5, 0.5).
            velocity += Vector2.one * 0.5f;
        }

        // A zero velocity leaves the current rotation unchanged.
        if (velocity != Vector2.zero)
        {
            if (_sprite != null && _inverseRotationWhenOpposed)
            {
                if (Vector2.Dot(velocity, _baseDirection) < 0)
                {
                    // Measuring from the reversed base means a mover going straight against the
                    // base gets no rotation, e.g. base right and velocity left give identity.
                    q = Quaternion.FromToRotation(-_baseDirection, velocity);

                    if (_flipWhenDirectionOpposed)
                    {
                        _sprite.FlipX = true;
                    }
                }
                else
                {
                    q = Quaternion.FromToRotation(_baseDirection, velocity);

                    if (_flipWhenDirectionOpposed)
                    {
                        _sprite.FlipX = false;
                    }
                }
            }
            else
            {
                q = Quaternion.FromToRotation(_baseDirection, velocity);
            }


            if (_onlyRotateSprite)
            {
                _sprite.transform.rotation = q;
            }
            else if (isFirstUpdate)
            {
                _rigidbody.transform.rotation = q;
            }
            else
            {
                // A rotation with X or Y euler parts, such as a half turn about an axis other than
                // Z, cannot be given as a 2D angle, so it is treated as a 180-degree turn.
                if (q.eulerAngles.x > 1 || q.eulerAngles.y > 1)
                {
                    _rigidbody.rotation = 180;
                }
                else
                {
                    _rigidbody.rotation = q.eulerAngles.z;
                }
            }
        }
    }

	void Update ()
	{
        UpdateRotation(false);
	}

    void OnDisable()
    {
        // Undoes the rotation on the sprite or on the body's transform, matching where it was
        // applied.
        if (_sprite != null && _onlyRotateSprite)
        {
            _sprite.transform.rotation = Quaternion.identity;
        }
        else if (_rigidbody != null)
        {
            _rigidbody.transform.rotation = Quaternion.identity;
        }
    }
}
