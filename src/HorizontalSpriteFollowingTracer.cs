/*
 * Stretches and rotates _hookSprite each frame so it reaches _tracer. Optionally it creates a
 * BoxCollider2D under _colliderSpriteGo that follows that object's rotation. The collider copies
 * the x size and x center of that object's 3D BoxCollider, using fixed y values for size and
 * offset.
 */
using UnityEngine;

public class HorizontalSpriteFollowingTracer : MonoBehaviour {
    public GameObject _tracer;

    public float _deltaOffsetSpeed;

    public MultipartHorizontalSprite _hookSprite;

    public GameObject _colliderSpriteGo;

    public bool _createColliderFollowingSprite;

    public GameObject _colliderPrefab;

    public float _finalColliderSizeY = 1;

    public float _finalColliderCenterOffsetY = 1;

    private BoxCollider2D _copyCollider;

    private GameObject _copyColliderGo;

    private BoxCollider _collider;

    // Use this for initialization
    void Start () {
        if (_createColliderFollowingSprite) {
            _collider = _colliderSpriteGo.GetComponent<BoxCollider>();
            _copyColliderGo = (GameObject) Instantiate(_colliderPrefab);
            _copyColliderGo.transform.parent = _colliderSpriteGo.transform;
            _copyColliderGo.transform.localPosition = Vector3.zero;
            _copyColliderGo.transform.localScale = Vector3.one;
            // A BoxCollider2D already on the prefab is reused as it is, and only a newly added one
            // is made a trigger.
            if (_copyColliderGo.GetComponent<BoxCollider2D>() == null) {
                _copyCollider = _copyColliderGo.AddComponent<BoxCollider2D>();
                _copyCollider.isTrigger = true;
            } else {
                _copyCollider = _copyColliderGo.GetComponent<BoxCollider2D>();
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (_tracer != null) {
            Vector2 dir = _tracer.transform.position - _hookSprite.transform.position;
            // _deltaOffsetSpeed is added to the distance, so a positive value extends the sprite
            // that far past the tracer.
            _hookSprite._targetLength = dir.magnitude + _deltaOffsetSpeed;
            // Rotates the sprite so its local left axis points at the tracer.
            _hookSprite.transform.rotation = Quaternion.FromToRotation(Vector2.left, dir);
        }

        if (_copyColliderGo != null && _createColliderFollowingSprite) {
            // Re-zeroed every frame so the copy stays on the sprite object.
            _copyColliderGo.transform.localPosition = Vector3.zero;
            
            _copyColliderGo.transform.rotation = _colliderSpriteGo.transform.rotation;

            _copyCollider.size = new Vector2(_collider.size.x, _finalColliderSizeY);
            _copyCollider.offset = new Vector2(_collider.center.x, _finalColliderCenterOffsetY);
        }
	}
}
