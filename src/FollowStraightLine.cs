/*
 * Moves the object in a straight line toward a target that is chosen once at start. The aim gets a
 * random vertical miss, a capped angle from horizontal and a randomized speed. If a Tell object is
 * set, it is shown first and movement waits until it is deactivated. Each frame the object
 * advances until StopFollowingLineCondition returns true, which subclasses decide. While moving it
 * can record every Nth position into _pointsOnTheLine.
 */
using UnityEngine;
using System.Collections.Generic;

public class FollowStraightLine : MonoBehaviour, ITargetModifier {
    public float _speed = 10;

    public float _acceleration = -1;

    public float _maxAngle = 30;

    public float _missLineSize = 10;

    public ObjectTarget _target;

    public float _randomSpeed;

    [TooltipAttribute("Add a point on the line every 10 steps for example")]
    public int _pointOnLineRegisterer = -1;

    public bool _includeLastPointPosition = true;

    public Vector3 _offsetPointOnLine = Vector3.zero;

    [HideInInspector]
    public List<Vector3> _pointsOnTheLine;

    public GameObject Tell;

    protected int _count;

    protected float _internalSpeed;

    protected Vector2 direction;

    private bool _usingTell;

    private bool _lastPointRemoved;

    // Use this for initialization
    protected virtual void Start () {
        Vector2 targetPosition = _target.GetClosestTarget(transform).transform.position;
        // Shifts the aim point vertically by a random amount in [-_missLineSize, _missLineSize].
        targetPosition = new Vector2(targetPosition.x, targetPosition.y + Random.Range(-1f, 1f)*_missLineSize);
        direction = (targetPosition - (Vector2)transform.position).normalized;
        Vector2 horizontalDir = new Vector2(direction.x, 0);
        float angle = Vector2.Angle(horizontalDir, direction);
        // When the direction is more than _maxAngle from horizontal, x is scaled by the cosine and
        // y by the sine of _maxAngle, keeping each sign, and the result is not renormalized.
        if (angle > _maxAngle) {
            direction = new Vector2(direction.x * Mathf.Cos(_maxAngle * Mathf.Deg2Rad), direction.y * Mathf.Sin(_maxAngle * Mathf.Deg2Rad)); 
        }
        _internalSpeed = _speed + Random.value * _randomSpeed;
        if (Tell != null) {
            // Points the tell along the travel direction, and Update then holds still until the
            // tell is deactivated.
            Tell.transform.rotation = Quaternion.FromToRotation(Vector2.right, direction);
            Tell.SetActive(true);
            _usingTell = true;
        }
    } 

    // Update is called once per frame
    protected virtual void Update() {
        if (_usingTell) {
            if (!Tell.activeSelf) {
                _usingTell = false;
            }
            return;
        }
        if (gameObject.activeSelf && !StopFollowingLineCondition()) {
            _lastPointRemoved = false;
            //acceleration
            if (_acceleration > 0) {
                _internalSpeed += _acceleration * Time.deltaTime;
            }

            //movement
            float speed = _internalSpeed * Time.deltaTime;
            transform.position = (Vector2)transform.position + direction * speed;

            if (_pointOnLineRegisterer > 0) {
                AddPointOnLine();
            }
        } else if (!_includeLastPointPosition && !_lastPointRemoved && _pointsOnTheLine != null && _pointsOnTheLine.Count != 0) {
            // Once stopped, this removes the last recorded point a single time, and
            // _lastPointRemoved resets whenever the object moves again.
            _pointsOnTheLine.RemoveAt(_pointsOnTheLine.Count - 1);
            _lastPointRemoved = true;
        }
    }

    protected virtual void AddPointOnLine() {
        if (_pointsOnTheLine == null) {
            _pointsOnTheLine = new List<Vector3>();
        }
        _count += 1;
        // With _pointOnLineRegisterer at 10, a point is stored on moving frames 10, 20, 30 and so
        // on.
        if (_count % _pointOnLineRegisterer == 0) {
            _pointsOnTheLine.Add(transform.position + _offsetPointOnLine);
        }
    }

    protected virtual bool StopFollowingLineCondition() {
        return false;
    }

    public ObjectTarget GetTarget() {
        return _target;
    }

    public void SetTarget(ObjectTarget target) {
        _target = target;
    }
} 
