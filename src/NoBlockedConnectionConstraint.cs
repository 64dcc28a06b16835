/*
 * Counts, over all rooms, the connections that have no optional blocker yet have a neighbor entry
 * with no room attached, and returns that count as the score of a hard constraint with priority
 * 100. Connections that carry a blocker are skipped entirely.
 */
using UnityEngine;

public class NoBlockedConnectionConstraint : IGenerationConstraint
{
    public int EvaluateConstraint(SectionDefinition sectionDefinition)
    {
        int numberConstraintBroken = 0;
        for (int i = 0; i < sectionDefinition._rooms.Count; i++)
        {
            SectionDefinition.SectionRoom sectionRoom = sectionDefinition._rooms[i];
            for (int j = 0; j < sectionRoom.room._connections.Count; j++)
            {
                RoomConnection connection = sectionRoom.room._connections[j];
                if (connection.optionalBlocker == null)
                {
					// A connection with no neighbor entry at all makes Find return null and is not
					// counted; only an entry whose room is null adds one.
					SectionDefinition.RoomNeighbor neighbor = sectionRoom.neighbors.Find(p => (p.connection == connection));
                    if (neighbor != null && neighbor.room == null)
                        numberConstraintBroken++;
                }
            }
        }
        return numberConstraintBroken;
    }

    public bool PreEvaluate(SectionDefinition sectionDefinition, SectionDefinition.SectionRoom potentialRoom)
    {
        return true;
    }

    public bool IsHardConstraint()
    {
        return true;
    }

    public void SetupDefinition(SectionDefinition sectionDefinition)
    {
    }

    public int GetPriority ()
    {
        return 100;
    }
}
