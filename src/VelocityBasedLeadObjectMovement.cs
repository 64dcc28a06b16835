/*
 * Each frame, moves this object to a point ahead of the closest target's Rigidbody2D along its
 * velocity. The lead distance grows with speed between the configured limits.
 */
using UnityEngine;

public class VelocityBasedLeadObjectMovement : MonoBehaviour 
{
    public ObjectTarget _followObject;
    public float _minLeadDistance;
    public float _maxLeadDistance = 2.0f;

    public float _minVelocity;
    public float _maxVelocity = 1.0f;

    private bool _isStarted = false;

    private void Start () 
    {
        Rigidbody2D target = _followObject.GetClosestTarget(transform, float.MaxValue).GetComponent<Rigidbody2D>();
        transform.position = target.transform.position;
    }

    private void Update()
    {
        Rigidbody2D target = _followObject.GetClosestTarget(transform, float.MaxValue).GetComponent<Rigidbody2D>();
        // Mathf.Lerp clamps its blend: with velocity limits 0 and 1 and lead limits 0 and 2, a
        // speed of 0.5 leads by 1 and any speed above 1 leads by 2.
        float leadDistance = Mathf.Lerp(_minLeadDistance, _maxLeadDistance, (target.velocity.magnitude - _minVelocity) / (_maxVelocity - _minVelocity));

        // Rigidbody2D positions are 2D, so z becomes 0; at zero velocity the normalized vector is
        // zero and the object sits on the target.
        Vector3 target_pos = target.position + (target.velocity.normalized * leadDistance);
        transform.position = target_pos;
    }

    protected virtual void OnEnable()
    {
        if (_isStarted) {
            Start ();
        }
    }
}
