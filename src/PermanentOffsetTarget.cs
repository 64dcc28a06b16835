/*
 * Makes a child GameObject, kept at a fixed offset from this object, the answer to every target
 * request. The horizontal offset points toward the side where the base target was at Start.
 */
using UnityEngine;

public class PermanentOffsetTarget : ObjectTarget {
    public ObjectTarget _baseTarget;
    public float _horizontalOffset;
    public float _verticalOffset;
    private float _horizontalSign;
    private GameObject _target;
	
    void Start () {
        // The sign is fixed once; Mathf.Sign gives 1 when the x positions are equal.
        _horizontalSign = Mathf.Sign(_baseTarget.GetTarget().transform.position.x-transform.position.x);
        _target = new GameObject();
        _target.name = "OffsetTarget";
        _target.transform.parent = transform;
    }
	
    void FixedUpdate () {
        _target.transform.position = transform.position + new Vector3(_horizontalOffset*_horizontalSign, _verticalOffset, 0f);
    }
	
    public override GameObject GetTarget() {
        return _target;
    }
    
    public override GameObject GetClosestTarget (Transform requestSource, float maxDistance) {
        return _target;
    }
}
