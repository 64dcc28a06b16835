/*
 * Spawns a copy of _objectToSpawn at GetSpawnPosition, which subclasses override, on a fixed
 * interval when _spawnTime is positive. Each copy takes the prefab's rotation and a local scale
 * chosen so its world scale matches the prefab's under _spawnedObjectHolder. When _flipWhenFlipped
 * is set, the copy also mirrors in x with that sprite, and its z angle may be folded by 180
 * degrees.
 */
using UnityEngine;

public class WorldObjectSpawner : ObjectSpawner
{
    public tk2dSprite _flipWhenFlipped;
    public float _spawnTime;
    private float _spawnTimer;
    public bool _attachPointRotationAdjustement = true;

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
                // Keeping the overshoot stops the interval from drifting with frame time.
                _spawnTimer -= _spawnTime;
                SpawnObject();
            }
        }
    }

    protected virtual Vector3 GetSpawnPosition()
    {
        return transform.position;
    }

    protected override GameObject CreateObject()
    {
        // Spawn the spell
        GameObject obj = InstantiateObject(GetSpawnPosition());

        // modify rotation to fit the rotation point mirror behavior
        if (obj != null)
        {
            if (_flipWhenFlipped == null)
            {
                obj.transform.rotation = _objectToSpawn.transform.rotation;

                Vector3 parentScale = _spawnedObjectHolder == null ? Vector3.one : new Vector3(_spawnedObjectHolder.transform.lossyScale.x, _spawnedObjectHolder.transform.lossyScale.y, 1); // z scale always 1
                // Dividing by the holder's world scale keeps the world size: a prefab at x 2 under
                // a holder at 0.5 gets a local x of 4.
                obj.transform.localScale = new Vector3(_objectToSpawn.transform.lossyScale.x / parentScale.x, _objectToSpawn.transform.lossyScale.y / parentScale.y, _objectToSpawn.transform.lossyScale.z);
            }
            else
            {
                // calculate the angle minus 180 if the angle is greather than 90 
                float fixedZAngle = _objectToSpawn.transform.rotation.eulerAngles.z;
                float xFlip = 1.0f;

                // eulerAngles.z lies from 0 to 360, so Sign is +1 and any angle of 89 or more
                // loses 180: 120 becomes -60 and 270 becomes 90.
                if (_attachPointRotationAdjustement && Mathf.Abs(fixedZAngle) >= 89f)
                {
                    fixedZAngle -= Mathf.Sign(fixedZAngle) * 180f;
                }

                // A flipped sprite negates only the x scale below.
                if (_flipWhenFlipped.FlipX)
                {
                    xFlip = -1;
                }

                obj.transform.rotation = Quaternion.Euler(new Vector3(_objectToSpawn.transform.rotation.x, _objectToSpawn.transform.rotation.y, fixedZAngle));

                Vector3 parentScale = _spawnedObjectHolder == null ? Vector3.one : new Vector3(_spawnedObjectHolder.transform.lossyScale.x, _spawnedObjectHolder.transform.lossyScale.y, 1); // z scale always 1
                obj.transform.localScale = new Vector3(_objectToSpawn.transform.lossyScale.x / parentScale.x * xFlip, _objectToSpawn.transform.lossyScale.y / parentScale.y, _objectToSpawn.transform.lossyScale.z);
            }
        }

        return obj;
    }
}
