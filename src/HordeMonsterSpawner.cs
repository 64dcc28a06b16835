/*
 * Picks a spawn point for horde monsters near the player. It gathers candidate rooms, either every
 * game room in range or a breadth-first walk of connected rooms out from the player's room, then
 * narrows a copy of that list to rooms ahead of the player's movement. Up to 30 random points
 * inside the chosen rooms are tried, and each must pass ModifySpawnPoint and then
 * IsSpawnPointValid.
 */
using UnityEngine;
using System.Collections.Generic;

////////////////////////////////////////////////////
/// HORDEMONSTERSPAWNER
////////////////////////////////////////////////////

public class HordeMonsterSpawner : BaseMonsterSpawner
{
    /// <summary>
    /// The chance, from 0 to 1, of drawing from the rooms ahead when any exist; 0.8 means about
    /// four draws in five.
    /// </summary>
    public float _frontSpawningRatio = 0.8f;

    /// <summary>
    /// A negative value scans all game rooms; 0 or more limits the walk to that many connection
    /// steps from the player's room.
    /// </summary>
    public int _limitRoomDistance = -1;

    protected override bool FindValidSpawnPoint(out Vector2 spawnPoint, out bool canSpawnObject)
    {
        spawnPoint = Vector2.zero;
        canSpawnObject = true;

        RoomDefinition playerRoom = GenerationCoordinator.GetInstance().GetCurrentPlayerRoom();

        if (playerRoom == null)
        {
            // With no player room nothing can spawn, which the caller sees through canSpawnObject
            // as well as the false return.
            canSpawnObject = false;
            return false;
        }

        bool success = false;
        Vector2 playerDirection = GameUtil.PlayerObject.GetComponent<Rigidbody2D>().velocity.normalized;

        List<RoomDefinition> roomsToUse = new List<RoomDefinition>();

        // Explore the connexion to find which room we can use
        if (_limitRoomDistance < 0)
        {
            foreach (RoomDefinition r in GenerationCoordinator.GetInstance().generationDefinition.Keys)
            {
                if (r != null && r.isGameRoom)
                {
                    // Check if the room will activate or not the colliders
                    if (GenerationCoordinator.GetInstance().GetDistanceFromPlayer(r).sqrMagnitude < 1408.75f)
                        roomsToUse.Add(r);
                }
            }
        }
        else
        {
            // Level 0 holds the player's room, and each level adds the neighbours of the rooms
            // accepted at the level before. With _limitRoomDistance 1, the player's room and its
            // in-range neighbours are used.
            List<RoomDefinition> roomsToCheck = new List<RoomDefinition>();
            roomsToCheck.Add(playerRoom);

            // Explore rooms
            for (int roomLevel = 0; roomsToCheck.Count > 0 && roomLevel <= _limitRoomDistance; roomLevel++)
            {
                List<RoomDefinition> nextRoomLevel = new List<RoomDefinition>();

                // Construct the room list
                for (int i = 0; i < roomsToCheck.Count; i++)
                {
                    RoomDefinition curRoom = roomsToCheck[i];

                    if (!roomsToUse.Contains(curRoom))
                    {
                        // A room that fails the squared-distance test is neither used nor
                        // expanded, so the walk stops there.
                        if (GenerationCoordinator.GetInstance().GetDistanceFromPlayer(curRoom).sqrMagnitude < 1408.75f)
                        {
                            roomsToUse.Add(curRoom);
                            foreach (RoomDefinition r in GenerationCoordinator.GetInstance().generationDefinition[curRoom])
                            {
                                nextRoomLevel.Add(r);
                            }
                        }
                    }
                }

                roomsToCheck = nextRoomLevel;
            }
        }

        // The player's room is always a candidate, even when it failed the range test.
        if (!roomsToUse.Contains(playerRoom))
            roomsToUse.Add(playerRoom);

        // If we don't want to spawn in behind, we use a reduced list of room for that
        List<RoomDefinition> frontRoomsToUse = new List<RoomDefinition>(roomsToUse);
        // Drops rooms whose direction is aligned less than 0.3 with the player's velocity. A
        // stationary player has a zero direction, so every dot product is 0, the front list
        // empties and the full list is used.
        frontRoomsToUse.RemoveAll(p => (Vector2.Dot(GenerationCoordinator.GetInstance().GetDistanceFromPlayer(p).normalized, playerDirection) < 0.3f));

        spawnPoint = Vector3.zero;

        for (int i = 0; i < 30 && !success; i++)
        {
            RoomDefinition selectedRoom;
            // With no front room, the full list is used whatever the ratio says. Note that the
            // full list is chosen when Random.value >= _frontSpawningRatio.
            if (frontRoomsToUse.Count == 0 || Random.value >= _frontSpawningRatio)
            {
                selectedRoom = roomsToUse[Random.Range(0, roomsToUse.Count)];
            }
            else
            {
                selectedRoom = frontRoomsToUse[Random.Range(0, frontRoomsToUse.Count)];
            }

            float randX = selectedRoom.transform.position.x + (Random.value - 0.5f) * selectedRoom._roomWidth;
            float randY = selectedRoom.transform.position.y + (Random.value - 0.5f) * selectedRoom._roomHeight;

            spawnPoint = new Vector3(randX, randY);

            success = (ModifySpawnPoint(ref spawnPoint) && IsSpawnPointValid(spawnPoint));
        }


        // After 30 rejected tries this returns false, with spawnPoint holding the last candidate
        // and canSpawnObject still true.
        return success;
    }
}
