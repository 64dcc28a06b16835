/*
 * Spawns objects on a fixed timer along a ring around this transform. The ring's radius grows from
 * _startSize toward _endSize at _expandingSpeed per second, and the GameObject deactivates on
 * reaching _endSize. A raycast toward each candidate against _stopAtLayer either cancels the spawn
 * or, with chance _guaranteedSpawnRatio, moves the point off the hit surface.
 */
using UnityEngine;

public class ExpandingCircleSpawner : ObjectSpawner
{
    public float _startSize = 3;
    public float _endSize = 10;
    public float _ringWidth = 1;
    public float _expandingSpeed = 1;

    public float _spawnTime;
    [HideInInspector]
    public float _size;
    
    private float _spawnTimer;
	
	public float _guaranteedSpawnRatio;
	
	public LayerType _stopAtLayer = LayerType.UNDEFINED;

    protected override void OnEnable()
    {
        // Resetting here restarts the ring and the timer each time the object is re-enabled.
        _size = _startSize;
        _spawnTimer = 0;
        base.OnEnable();
    }

    void Update()
    {
        _size = Mathf.Min(_size + Time.deltaTime * _expandingSpeed, _endSize);
        _spawnTimer += Time.deltaTime;
        
        if (_spawnTimer >= _spawnTime)
        {
            _spawnTimer -= _spawnTime;
            SpawnObject();
        }

        // Mathf.Min returns _endSize itself once reached, so exact equality holds; this frame's
        // spawn still happens before deactivation.
        if (_size == _endSize)
        {
            // Disable Spawner since when it reaches max size
            gameObject.SetActive(false);
        }
    }

    protected override GameObject CreateObject()
    {
        // The radius is _size plus up to half of _ringWidth either way, e.g. size 5 and width 1
        // give 4.5 to 5.5.
        Vector3 spawnLocation = transform.position + (Vector3)(Random.insideUnitCircle.normalized * (_size + (Random.value - 0.5f) * _ringWidth));
        bool canSpawn = true;

		if (spawnLocation != Vector3.zero)
		{
			// If there is a slot object arent we supposed to supposed to spawn?
			Vector3 center = transform.position;

			Vector3 centerToSpawn = (spawnLocation - center);

			RaycastHit2D slotHit = new RaycastHit2D();
			
			if (_stopAtLayer != LayerType.UNDEFINED)
			{
				int mask = 1 << ((int)_stopAtLayer);
				slotHit = Physics2D.Raycast(center, centerToSpawn.normalized, centerToSpawn.magnitude, mask);
				if (slotHit.collider != null)
				{
					// Do we even bother to check?
					if (_guaranteedSpawnRatio > 0 && Random.value <= _guaranteedSpawnRatio)
					{
						// Places the point off the hit surface by a random fraction of the
						// center-to-hit distance, as in the collider spawner.
						spawnLocation = slotHit.point + slotHit.normal * ((Vector2)center - slotHit.point).magnitude * Random.value;
					}
					else
					{
						canSpawn = false;
					}
				}
			}
		
			if (canSpawn)
			{				
				GameObject go = InstantiateObject(spawnLocation);
				return go;
			}
		}

        return null;
    }


}
