/*
 * Prunes removable dead-end rooms from a section during setup instead of scoring it. A room is
 * removable when IsSectionRoomOptional allows it. It is dropped when it, or a chain of optional
 * rooms behind it, ends at a neighbor whose connection back has an optional blocker and which
 * keeps more real neighbors than its minimum. Passes repeat until one queues nothing, so rooms
 * left as new dead ends are pruned too.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoOptionalDeadendConstraint : BaseGenerationConstraint 
{
	public bool _canRemoveRewardRoom = false;
    public List<SpecialRoomType> _canRemoveSpecialRoomTypes = new List<SpecialRoomType>();

    /// <summary>
    /// Connections, required rooms and rooms with any special type not listed in
    /// _canRemoveSpecialRoomTypes are kept. Rooms with mandatory rewards or active optional rewards
    /// are kept unless _canRemoveRewardRoom is set.
    /// </summary>
    bool IsSectionRoomOptional(SectionDefinition.SectionRoom sectionRoom)
    {
        if (sectionRoom.room.isConnection || sectionRoom.room._isRequired || (!_canRemoveRewardRoom && (sectionRoom.activeOptionalReward.Count > 0 || (sectionRoom.room.rewards.Count - sectionRoom.room.optionalRewards.Count) > 0)))
            return false;

        for (int i = 0; i < sectionRoom.room._specialRoomTypes.Count; i++)
        {
            if (!_canRemoveSpecialRoomTypes.Contains(sectionRoom.room._specialRoomTypes[i]))
            {
                return false;
            }
        }

        return true;
    }

    public override void SetupDefinition(SectionDefinition sectionDefinition)
    {
        bool shouldCheckRoom = true;
        // Each pass only collects rooms and removes them after the scan, because removing from
        // _rooms while enumerating it would throw.
        while (shouldCheckRoom)
        {
            shouldCheckRoom = false;

            List<SectionDefinition.SectionRoom> _roomToRemove = new List<SectionDefinition.SectionRoom>();
            // Neighbors that already lose one room this pass; further detaches wait for the next pass.
            HashSet<SectionDefinition.SectionRoom> _reducedRooms = new HashSet<SectionDefinition.SectionRoom>();
            foreach (SectionDefinition.SectionRoom sectionRoom in sectionDefinition._rooms)
            {
                if (IsSectionRoomOptional(sectionRoom))
                {
                    List<SectionDefinition.RoomNeighbor> neighbors = sectionRoom.neighbors.FindAll(p => (p.room != null));
                    // Only a room with exactly one real neighbor is a dead end; isolated and
                    // branching rooms are left in place.
                    if (neighbors.Count == 1)
                    {
                        SectionDefinition.RoomNeighbor neighbor = neighbors[0].room.neighbors.Find(p => (p.room == sectionRoom));
                        // The neighbor must be able to close the shared connection with a blocker
                        // and still meet its minimum afterwards, for example 3 real neighbors
                        // against a minimum of 2.
                        if (neighbor.connection.optionalBlocker != null && neighbors[0].room.numberRealNeighbors > neighbors[0].room.room._minConnectionTotal)
                        {
                            if (_reducedRooms.Add(neighbors[0].room))
                                _roomToRemove.Add(sectionRoom);
                            // Set even when the room is deferred, so that the room is retried on
                            // the next pass.
                            shouldCheckRoom = true;
                        }
                        else
                        {
                            // Otherwise the code walks outward through optional rooms that each
                            // have exactly one onward neighbor. Only the starting dead end is
                            // queued, and later passes take the rooms behind it.
                            SectionDefinition.SectionRoom previoursRoom = sectionRoom, currentRoom = neighbors[0].room;
                            int stackCheck = 0;
                            while (currentRoom != null && IsSectionRoomOptional(currentRoom))
                            {
                                // Caps the walk at 100 steps so a ring of optional rooms cannot
                                // keep it running forever.
                                if (++stackCheck >= 100)
                                {
                                    Debug.LogError("Problem with no dead ends constraint, see Jordan");
                                    break;
                                }

                                List<SectionDefinition.RoomNeighbor> connections = currentRoom.neighbors.FindAll(p => (p.room != null && p.room != previoursRoom));
                                if (connections.Count == 1)
                                {
                                    SectionDefinition.RoomNeighbor neighbor2 = connections[0].room.neighbors.Find(p => (p.room == currentRoom));
                                    if (neighbor2.connection.optionalBlocker != null && connections[0].room.numberRealNeighbors > connections[0].room.room._minConnectionTotal)
                                    {
                                        _roomToRemove.Add(sectionRoom);
                                        shouldCheckRoom = true;
                                        currentRoom = null;
                                    }
                                    else
                                    {
                                        previoursRoom = currentRoom;
                                        currentRoom = connections[0].room;
                                    }
                                }
                                else
                                {
                                    currentRoom = null;
                                }
                            }
                        }
                    }
                }
            }

            // Each removed room is also stripped from its neighbors' lists so that later passes no
            // longer see it as their neighbor.
            foreach (SectionDefinition.SectionRoom remove in _roomToRemove)
            {
                sectionDefinition._rooms.Remove(remove);
                foreach (SectionDefinition.RoomNeighbor neighbor in remove.neighbors)
                {
                    if (neighbor != null && neighbor.room!= null)
                        neighbor.room.neighbors.RemoveAll(p => p.room == remove);
                }
            }
        }
    }

	public override int GetPriority (){
		return -100;
    }
}
