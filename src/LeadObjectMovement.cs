/*
 * Moves this object toward a point _leadDistance ahead of the followed target's Rigidbody2D, along
 * its velocity. Initialize snaps it onto the target in Start, or on the first OnEnable when
 * _initializeFirstOnEnable is set, and again on every enable after that. Update picks the approach
 * speed each frame.
 */
using UnityEngine;
public class LeadObjectMovement : MonoBehaviour
{
    public float   _leadDistance = 2;
    public float   _adjustSpeedMove = 1;
    public float   _adjustSpeedStop = 0.25f;
    public float   _stopSpeedTriggerTime = 5;
    public float   _minimumSpeed = 1f;
    public ObjectTarget _followObject;
    public bool    _initializeFirstOnEnable;

    float _stopSpeedTimer;
    bool _isStarted = false;

    void Start()
    {
        if (!_initializeFirstOnEnable)
        {
            Initialize();
        }
    }

    void Initialize()
    {
        Rigidbody2D followRigidBody = _followObject.GetClosestTarget(transform).GetComponent<Rigidbody2D>();
        
        // Start at the followed object
        transform.position = followRigidBody.transform.position;

        _stopSpeedTimer = 0;
        _isStarted = true;
    }

    void Update()
    {
        Rigidbody2D followRigidBody = _followObject.GetClosestTarget(transform).GetComponent<Rigidbody2D>();

        // When moving, start moving back the reticule
        float targetAdjustSpeed = 0;
        // Compares squared speed, so _minimumSpeed 4 means speed 2; between stopping and the
        // trigger time the speed stays 0 and the object holds still.
        if (followRigidBody.velocity.sqrMagnitude > _minimumSpeed)
        {
            targetAdjustSpeed = _adjustSpeedMove;
            _stopSpeedTimer = 0;
        }
        else
        {
            _stopSpeedTimer += Time.deltaTime;
            if (_stopSpeedTimer > _stopSpeedTriggerTime)
            {
                targetAdjustSpeed = _adjustSpeedStop;
            }
        }

        Vector2 targetPos = followRigidBody.position + followRigidBody.velocity.normalized * _leadDistance;

        Vector2 toTarget = targetPos - (Vector2)this.transform.position;

        // Moves |speed|·dt along toTarget, capped at the full distance: speed 1, dt 0.02 and
        // distance 4 give a fraction of 0.005.
        transform.position = transform.position + (Vector3)toTarget * Mathf.Min(Mathf.Abs(targetAdjustSpeed) * Time.deltaTime / toTarget.magnitude, 1);
    }
    protected virtual void OnEnable()
    {
        if (_isStarted || _initializeFirstOnEnable)
        {
            Initialize();
        }
    }
}
