/*
 * Sets _hookSprite's length each frame along the line from _raycastSource through the hook. The
 * length reaches up to _maxLength and can be cut short by the first collider in _stopAtLayer.
 */
using UnityEngine;

public class HorizontalSpriteRaycast : MonoBehaviour {

    public GameObject _raycastSource;
    public float _maxLength = 1000;
    public MultipartHorizontalSprite _hookSprite;
    public Vector2 _baseDirection = Vector2.left;
    public ObjectTarget _minLengthDecider;
    private float _minLength;

    public LayerMask _stopAtLayer;

    void OnEnable() {
        Vector2 originalHookPosition = _hookSprite.transform.position;
        Vector2 targetPosition = _minLengthDecider.GetClosestTarget(transform).transform.position;
        Vector2 originalDirection = originalHookPosition - (Vector2) _raycastSource.transform.position;
        Vector2 finalPosition = originalHookPosition + originalDirection.normalized * _maxLength;
        // Projecting the hook-to-target vector onto the outward line gives how far along it the
        // target lies. Taking the magnitude drops the sign, so a target behind the hook also
        // yields a positive _minLength.
        Vector2 projection = (Vector2)Vector3.Project(targetPosition - originalHookPosition, finalPosition - originalHookPosition);
        _minLength = projection.magnitude;
        // Runs once immediately so the length is already set on the enabling frame.
        Update();
    }
	
	// Update is called once per frame
	void Update () {
        if (_raycastSource != null) {
            Vector2 dir = _hookSprite.transform.position - _raycastSource.transform.position;
            Vector2 endPoint = (Vector2)_hookSprite.transform.position + dir.normalized * _maxLength;

            if (_stopAtLayer != 0) {
                // The ray starts _minLength beyond the hook, so colliders nearer than the target's
                // projection are skipped.
                RaycastHit2D raycast = Physics2D.Raycast((Vector2)_hookSprite.transform.position + dir.normalized*_minLength, dir.normalized, _maxLength, _stopAtLayer);
                if (raycast.collider != null) {
                    endPoint = raycast.point;
                }
            }

            _hookSprite.targetLength = Vector2.Distance(_hookSprite.transform.position, endPoint);
            _hookSprite.transform.rotation = Quaternion.FromToRotation(_baseDirection, dir);
        }
	}
}
