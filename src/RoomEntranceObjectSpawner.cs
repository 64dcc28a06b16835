/*
 * When enabled, places one object at each open entrance of the player's current room and records
 * it on that connection as tempWallObject. Entrances with an active blocker or an existing temp
 * wall are skipped, so enabling again adds nothing at entrances already filled. Wide entrances get
 * the big prefab when one is set, and each object is centred on its entrance and turned to lie
 * along it.
 */
using UnityEngine;
public class RoomEntranceObjectSpawner : MonoBehaviour
{
    public GameObject _objectToSpawn;
    public GameObject _bigObjectToSpawn;
    public float _bigEntranceTreshold = 7;

    void OnEnable()
    {
        RoomDefinition currentRoom = GenerationCoordinator.GetInstance().GetCurrentPlayerRoom();

        foreach (RoomConnection conn in currentRoom._connections)
        {
            if ((conn.optionalBlocker != null && conn.optionalBlocker.activeSelf) || conn.tempWallObject != null)
            {
                continue;
            }

            // An entrance counts as big when either side exceeds the threshold, so a 3 by 8
            // entrance is big with threshold 7.
            bool currentEntranceIsBig = conn.connection.size.x > _bigEntranceTreshold || conn.connection.size.y > _bigEntranceTreshold;

            GameObject plagueCloud = Instantiate(currentEntranceIsBig && _bigObjectToSpawn != null ? _bigObjectToSpawn : _objectToSpawn) as GameObject;
            plagueCloud.SetActive(true);
            plagueCloud.transform.parent = currentRoom.transform;
            // Subtracting half the room size moves the connection position into the room's local
            // space before centring along the entrance.
            plagueCloud.transform.localPosition = (Vector3)conn.connection.position - new Vector3(currentRoom._roomWidth * 0.5f, currentRoom._roomHeight * 0.5f, 0);
            // A non-zero x size marks a horizontal entrance, which is centred along x and keeps
            // rotation 0. Vertical entrances are rotated -90 degrees and shifted by half their y
            // size.
            if (conn.connection.size.x != 0)
            {
                plagueCloud.transform.localPosition += new Vector3(conn.connection.size.x * 0.5f, 0, 0);
                plagueCloud.transform.localRotation = Quaternion.AngleAxis(0, Vector3.forward);
            }
            else
            {
                plagueCloud.transform.localPosition += new Vector3(0, conn.connection.size.y * 0.5f, 0);
                plagueCloud.transform.localRotation = Quaternion.AngleAxis(-90, Vector3.forward);
            }

            conn.tempWallObject = plagueCloud;
        }
    }
}
