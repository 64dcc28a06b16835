/*
 * Spawns objects at the closest target, optionally placed ahead of it along its velocity and
 * scattered within _randomRadius. When _spawnTime is positive, it also spawns on a fixed interval.
 */
using UnityEngine;

public class OnTargetObjectSpawner : ObjectSpawner
{
    public ObjectTarget _target;
    public float _leadTime;
    public float _maxLeadVelocity = 10f;
    public float _randomRadius;
    public float _spawnTime;
    private float _spawnTimer;

    protected override void OnEnable()
    {
        base.OnEnable();
        _spawnTimer = 0f;
    }

    private void Update()
    {
        if (_spawnTime > 0)
        {
            _spawnTimer += Time.deltaTime;
            if (_spawnTimer >= _spawnTime)
            {
                // Subtracting keeps the overshoot, so the interval does not drift with frame time.
                _spawnTimer -= _spawnTime;
                SpawnObject();
            }
        }
    }

    protected override GameObject CreateObject()
    {
        GameObject target = _target.GetClosestTarget(transform, float.MaxValue);
        Vector2 position = target.transform.position;

        // Lead time calculation
        if (_leadTime != 0)
        {
            Rigidbody2D rb2d = target.GetComponent<Rigidbody2D>();
            if (rb2d != null)
            {
                // The lead offset is direction times capped speed times _leadTime: speed 20, cap
                // 10 and lead 0.5 give 5 units ahead.
                position += rb2d.velocity.normalized * Mathf.Min(_maxLeadVelocity, rb2d.velocity.magnitude) * _leadTime;
            }
        }

        // Spawn the spell
        GameObject newObject = InstantiateObject(position + _randomRadius * Random.insideUnitCircle);

        return newObject;
    }

    public void SetSpawnTime(float spawnTime)
    {
        // The new interval takes effect on the next Update; the accumulated timer is not reset.
        _spawnTime = spawnTime;
    }
}
