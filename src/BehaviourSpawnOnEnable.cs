/*
 * Spawns or repositions a prefab instance on the first LateUpdate after this component is enabled.
 * OnEnable only raises a flag, which LateUpdate consumes once. LateUpdate lazily creates a holder
 * object that stores the spawned instances. UpdateObject places the instance at the average centre
 * of child colliders, a sprite attach point or this transform, plus an offset. It then hands the
 * instance the owning BehaviourManager and restarts it.
 */
using UnityEngine;

public class BehaviourSpawnOnEnable : MonoBehaviour
{
    public GameObject _objectToSpawn;
    public Vector2 _spawnOffset;
    public bool _useMiddleOfChildColliders = true;
    public bool _reuseObject = true;
    /// <summary>
    /// A negative index disables attach-point placement, and Start then skips looking up a sprite.
    /// </summary>
    public int _attachPointIndex = -1;
    public tk2dSprite _attachSprite;
    public bool _addCorruption;

    protected GameObject _spawnedObject;
    public GameObject _spawnedObjectHolder;
    /// <summary>
    /// Set by OnEnable and cleared after one LateUpdate, so each enable produces at most one spawn
    /// or reposition.
    /// </summary>
    protected bool _mustSpawnObject;
    private tk2dSprite _sprite;
    private BehaviourManager _behaviourManager;
    private Rigidbody2D _rb;

    protected virtual void Start()
    {
        if (_attachPointIndex >= 0)
        {
            _sprite = _attachSprite ?? GetComponentInParent<tk2dSprite>();
        }

        _rb = GetComponentInParent<Rigidbody2D>();
        // Start expects a Rigidbody2D in the parent chain; _rb also supplies the z offset used in
        // UpdateObject.
        _behaviourManager = _rb.GetComponentInChildren<BehaviourManager>();
    }

    protected virtual void OnEnable()
    {
        _mustSpawnObject = true;
    }

    private void LateUpdate()
    {
        if (_mustSpawnObject)
        {
            // The holder is built once and reused, and is assigned to the current level only when
            // one is loaded.
            if (_spawnedObjectHolder == null)
            {
                _spawnedObjectHolder = new GameObject();
                _spawnedObjectHolder.name = transform.name + "_spawnedObjects";
                if (LevelLoader.GetInstance().CurrentLevel != null)
                {
                    LevelLoader.GetInstance().CurrentLevel.AssignToCurrentLevel(_spawnedObjectHolder.transform);
                }
            }

            // With reuse on, the same instance is moved on every enable; without it, each enable
            // adds a new instance and earlier ones remain under the holder.
            if (!_reuseObject || _spawnedObject == null)
            {
                _spawnedObject = Instantiate(_objectToSpawn, _spawnedObjectHolder.transform);
            }

            if (_spawnedObject != null)
            {
                UpdateObject();
            }

            _mustSpawnObject = false;
        }
    }

    protected virtual void UpdateObject()
    {
        var pos = transform.position;

        // Collider averaging takes precedence, so attach points are used only when it is switched
        // off.
        if (_useMiddleOfChildColliders)
        {
            pos = Vector3.zero;
            var colliders = GetComponentsInChildren<Collider2D>();
            foreach (var c in colliders)
            {
                pos += c.bounds.center;
            }

            pos /= colliders.Length;
        }
        else if (_attachPointIndex >= 0 && _sprite != null)
        {
            // Clamped to the last attach point; for example, index 3 on a sprite with two attach
            // points uses index 1.
            var index = Mathf.Min(_attachPointIndex, _sprite.CurrentSprite.attachPoints.Length - 1);
            var attachPoint = _sprite.CurrentSprite.attachPoints[index];
            
            pos = _sprite.transform.TransformPoint(Vector3.Scale(attachPoint.position, _sprite.scale));
            // A flipped sprite rotates the object about the opposite axis, mirroring the attach
            // angle.
            _spawnedObject.transform.rotation = Quaternion.AngleAxis(attachPoint.angle, (_sprite.FlipX) ? Vector3.back : Vector3.forward);
        }

        pos += (Vector3)_spawnOffset;
        // The spawned depth is the prefab's own z plus the rigidbody's z, independent of the
        // computed position.
        _spawnedObject.transform.position = new Vector3(pos.x, pos.y, _objectToSpawn.transform.position.z + _rb.transform.position.z);

        var spawnedObject = _spawnedObject.GetComponent<BehaviourSpawnedObject>();
        if (spawnedObject != null)
        {
            spawnedObject.parentBehaviourManager = _behaviourManager;
        }

        if (_addCorruption)
        {
            var corruptedMonster = _spawnedObject.GetComponentInChildren<CorruptedMonster>();
            if (corruptedMonster == null)
            {
                _spawnedObject.AddComponent<CorruptedMonster>();
            }
        }

        // Toggling the object off and on makes its OnDisable and OnEnable run again, so a reused
        // or freshly placed instance restarts with the new position and parent manager.
        _spawnedObject.SetActive(false);
        _spawnedObject.SetActive(true);
    }
}
