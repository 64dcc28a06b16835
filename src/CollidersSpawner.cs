/*
 * Spawns objects on a jittered timer at random points inside the box and circle colliders under
 * _colliderHolder. Update accumulates time and calls the inherited SpawnObject. CreateObject picks
 * a point with FindRandomPointInColliders. It can then raycast from a center toward that point
 * against _stopAtLayer, and on a hit either cancel or move the point off the hit surface. It
 * cancels if anything on _cancelOnLayer overlaps the final point. The static helpers weight
 * colliders by area so points spread evenly over the combined region.
 */
using UnityEngine;
using System.Collections.Generic;

// to pick random location in collider
public class CollidersSpawner : ObjectSpawner
{
    public Transform _colliderHolder;
    public float _spawnTime;
    public float _additionalRandomTime;
    
    private float _spawnTimer;
    public Transform _raycastStartOverride;

	public LayerType _stopAtLayer = LayerType.UNDEFINED;

	public LayerType _cancelOnLayer = LayerType.UNDEFINED;
	
	public float _guaranteedSpawnRatio;
	
	public float _cancelRadiusCheck;
	
	public bool _usedDisabledColliders;

    protected override void OnEnable()
    {
        // Starting negative delays the first spawn, e.g. _spawnTime 2 and _additionalRandomTime 1
        // give a first spawn 2 to 3 seconds after enabling.
        _spawnTimer = -Random.Range(0, _additionalRandomTime);
        base.OnEnable();
    }

    void Update()
    {
        _spawnTimer += Time.deltaTime;
        if (_spawnTimer >= _spawnTime)
        {
            // Subtracting instead of zeroing keeps the overshoot, and the random extra jitters the
            // next interval; at most one spawn happens per frame.
            _spawnTimer -= _spawnTime + Random.Range(0, _additionalRandomTime);
            SpawnObject();
        }
    }
    
    protected override GameObject CreateObject()
    {
        // Setup Variable
        Vector3 spawnLocation = FindRandomPointInColliders(_colliderHolder, _usedDisabledColliders);
        bool canSpawn = true;

		// FindRandomPointInColliders returns Vector3.zero when it finds nothing usable, and that
		// result skips spawning here.
		if (spawnLocation != Vector3.zero)
		{
			// If there is a slot object arent we supposed to supposed to spawn?
			Vector3 center = _raycastStartOverride != null ? _raycastStartOverride.position : transform.position;

			Vector3 centerToSpawn = (spawnLocation - center);

			RaycastHit2D slotHit = new RaycastHit2D();

			if (_stopAtLayer != LayerType.UNDEFINED)
			{
				// The LayerType value is used as a layer index, so the mask has only that one bit
				// set.
				int mask = 1 << ((int)_stopAtLayer);
				slotHit = Physics2D.Raycast(center, centerToSpawn.normalized, centerToSpawn.magnitude, mask);
				if (slotHit.collider != null)
				{
					// Do we even bother to check?
					if (_guaranteedSpawnRatio > 0 && Random.value <= _guaranteedSpawnRatio)
					{
						// Moves the point off the surface along the normal by a random fraction of
						// the center-to-hit distance, e.g. a hit 4 units from center with
						// Random.value 0.5 lands 2 units out.
						spawnLocation = slotHit.point + slotHit.normal * ((Vector2)center - slotHit.point).magnitude * Random.value;
					}
					else
					{
						canSpawn = false;
					}
				}
			}

			// If somethings on this spot?
			Collider2D c = null;
			if (canSpawn && _cancelOnLayer != LayerType.UNDEFINED)
			{
				int circleMask = 1 << ((int) _cancelOnLayer);
				// The overlap test uses the final point, including one moved by the raycast branch
				// above.
				c = Physics2D.OverlapCircle(spawnLocation, _cancelRadiusCheck, circleMask);
				if (c != null)
				{
					canSpawn = false;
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
	
    public static Vector3 FindRandomPointInColliders(Transform collidersHolder, bool useDisabledColliders)
    {
        // The flag goes to includeInactive, which decides whether colliders on inactive children
        // are counted.
        Collider2D[] colliders = collidersHolder.GetComponentsInChildren<Collider2D>(useDisabledColliders);
        
        List<KeyValuePair<float, Collider2D>> areas = new List<KeyValuePair<float, Collider2D>>();
        float total = 0.0f;

        foreach (Collider2D c in colliders)
        {
            // this is done in 3 steps so i can debug
            BoxCollider2D boxCollider = c as BoxCollider2D;
            if (boxCollider != null)
            {
                // Areas use the local size with no transform scale, so scaled colliders are
                // weighted as if unscaled.
                float area = boxCollider.size.x * boxCollider.size.y;
                areas.Add( new KeyValuePair<float, Collider2D>( area, c) );
                total += area;
            }

            CircleCollider2D circleCollider = c as CircleCollider2D;
            if (circleCollider != null)
            {
                float area = circleCollider.radius * circleCollider.radius * Mathf.PI;
                areas.Add(new KeyValuePair<float, Collider2D>(area, c));
                total += area;
            }
        }

        if (total > 0)
        {
            // Roulette selection, e.g. areas 2 and 6 give a total of 8. A draw of 5 skips the
            // first (5 > 2, leaving 3) and picks the second.
            float random = Random.value * total;
            foreach (KeyValuePair<float, Collider2D> kvp in areas)
            {
                if (kvp.Key >= random)
                {
                    return FindRandomPointInCollider(kvp.Value);
                }
                else
                {
                    random -= kvp.Key;
                }
            }
        }

        // Reached when there are no box or circle colliders or their areas are all zero.
        return Vector3.zero;
    }

    /// <summary>
    ///   Calculates a random point inside a Box Collider2D or Circle Collider2D
    /// </summary>
    public static Vector3 FindRandomPointInCollider(Collider2D collider)
    {
        Vector3 point = Vector3.zero;

        BoxCollider2D boxCollider = collider as BoxCollider2D;
        if (boxCollider != null)
        {
            // Lerping between the half extents gives a uniform local coordinate; the offset and
            // TransformPoint then apply position, rotation and scale.
            point = new Vector3(Mathf.Lerp(boxCollider.size.x * .5f, -boxCollider.size.x * .5f, Random.value), Mathf.Lerp(boxCollider.size.y * .5f, -boxCollider.size.y * .5f, Random.value), 0);
            point += (Vector3)boxCollider.offset;
            point = collider.transform.TransformPoint(point);
        }

        CircleCollider2D circleCollider = collider as CircleCollider2D;
        if (circleCollider != null)
        {
            // insideUnitCircle is uniform over the disc. A collider that is neither box nor circle
            // leaves point at Vector3.zero.
            point = Random.insideUnitCircle * circleCollider.radius + circleCollider.offset;
            point = collider.transform.TransformPoint(point);
        }

        return point;
    }
}
