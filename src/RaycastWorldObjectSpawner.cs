using UnityEngine;

public class RaycastWorldObjectSpawner : WorldObjectSpawner 
{
    public ObjectTarget _startPosition;
    public LayerMask _stopAtLayer;

    public float _spawnOffset;

    /// <summary>
    /// Casts from the closest target toward this spawner and stops _spawnOffset short of the first
    /// blocking hit, so the spawn stays on the target's side of a wall.
    /// </summary>
    protected override Vector3 GetSpawnPosition ()
    {
        Vector2 startPosition = _startPosition.GetClosestTarget(transform, float.MaxValue).transform.position;
        Vector2 sunDir = (Vector2)transform.position - startPosition;

        // Do a raycast and get the bound
        RaycastHit2D hitWall = Physics2D.Raycast(startPosition, sunDir, sunDir.magnitude, _stopAtLayer);

        // We didn't hit a wall, so we spawn at the original position
        if (hitWall.collider == null)
        {
            return transform.position;
        }
        
        return hitWall.point - (sunDir.normalized * _spawnOffset);
    }
}
