/*
 * Moves this transform ahead of the parent rigidbody while the player holds a look direction. The
 * look only starts when the body is nearly still (squared speed below 1) and the same direction
 * has been held for longer than _lookAtTimeToStart. Input is only used while _mustBeActive is
 * empty or contains the manager's last behaviour. In normal mode only near-vertical input counts
 * and the target is straight above or below. With _allDirection, map input in any direction is
 * used, widened by the screen aspect. In every other case the transform returns to the rigidbody's
 * position. Its movement is capped at _lookAtSpeed per second, but it never trails more than
 * _lookAtDistance behind the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerLookAtCamera : MonoBehaviour
{
    public bool _allDirection;
    public float _lookAtTimeToStart = 0.5f;
    public float _lookUpInputTolerance = 0.3f;
    public float _lookAtDistance = 10;
    public float _lookAtSpeed = 30;
    public BehaviourManager _manager;
    public List<BaseBehaviour> _mustBeActive = new List<BaseBehaviour>();
    
    private float _lookAtTimer;

    private Rigidbody2D _rigidbody;

    private Vector2 _currentLookAt;

    // Use this for initialization
    void Start()
    {
        _rigidbody = GetComponentInParent<Rigidbody2D>();
        // Starts at the body's position, so the first frames don't slide in from elsewhere.
        transform.position = _rigidbody.transform.position;
    }

    void OnDisable()
    {
        // Resetting the timer means that, after re-enabling, the direction must be held again for
        // the full delay.
        _lookAtTimer = 0;
        if (_rigidbody != null)
        {
            transform.position = _rigidbody.position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 inputDirection = Vector2.zero;
        if (!_allDirection)
        {
            inputDirection = GameUtil.Input.GetInputDirection(false, 0.2f, "Horizontal", "Vertical", false);
        }
        else
        {
            inputDirection = GameUtil.Input.GetInputDirection(false, 0.2f, "MapHorizontal", "MapVertical", false);
            // Scaling x by the aspect ratio lets horizontal looks reach as far as the screen is
            // wide. At 16:9, x is multiplied by about 1.78.
            inputDirection.x *= (float)Screen.width / Screen.height;
        }

        if (_mustBeActive.Count == 0 || _mustBeActive.Contains(_manager._lastBehaviour))
        {
            // Dot with up is just input.y, so in vertical mode a tolerance of 0.3 needs |y| >=
            // 0.7.
            if (_rigidbody.velocity.sqrMagnitude < 1.0f && (_allDirection || Mathf.Abs(Vector2.Dot(inputDirection, Vector2.up)) >= 1.0f - _lookUpInputTolerance))
            {
                // The timer grows only while this frame's input points the same way as last
                // frame's. A reversal, or zero input (dot 0), restarts it.
                if (Vector2.Dot(_currentLookAt, inputDirection) > 0)
                {
                    _lookAtTimer += Time.deltaTime;
                }
                else
                {
                    _lookAtTimer = 0;
                }
                _currentLookAt = inputDirection;
            }
            else
            {
                _lookAtTimer = 0;
            }
        }
        else
        {
            _lookAtTimer = 0;
        }


        Vector3 dest;
        if (_lookAtTimer > _lookAtTimeToStart)
        {
            if (!_allDirection)
            {
                dest = _rigidbody.position + new Vector2(0, Mathf.Sign(inputDirection.y) * _lookAtDistance);
            }
            else
            {
                dest = _rigidbody.position + inputDirection * _lookAtDistance;
            }
        }
        else
        {
            dest = _rigidbody.position;
        }

        Vector3 toTarget = dest - transform.position;
        float dist = toTarget.magnitude;
        // The step is the smaller of the remaining distance and the speed budget, but at least
        // dist - _lookAtDistance. For example, 25 units away with a distance of 10 jumps 15 units
        // at once.
        transform.position += toTarget.normalized * Mathf.Max(Mathf.Min(dist, _lookAtSpeed * Time.deltaTime), dist - _lookAtDistance);
    }
}
