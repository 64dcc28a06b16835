/*
 * Scores 1 at the first room with a positive _minConnectionTotal that has fewer real neighbors
 * than that minimum. The constraint turns hard only when that room's available connections cannot
 * close the gap. IsHardConstraint returns the flag set by the last EvaluateConstraint call, so it
 * must be read after evaluating.
 */
using UnityEngine;

public class MinRoomUsedConnectionConstraint : IGenerationConstraint
{
    bool _isHardConstraint;

    public int EvaluateConstraint(SectionDefinition sectionDefinition)
    {
        _isHardConstraint = false;
        for (int i = 0; i < sectionDefinition._rooms.Count; i++)
        {
            SectionDefinition.SectionRoom sectionRoom = sectionDefinition._rooms[i];
            if (sectionRoom.room._minConnectionTotal <= 0)
                continue;

            int currentUsed = sectionRoom.numberRealNeighbors;
            if (currentUsed < sectionRoom.room._minConnectionTotal)
            {
                // For example, a minimum of 3 with 1 connection used and 1 available gives 1 + 1 =
                // 2 < 3, so no later placement can satisfy this room.
                if((sectionRoom.GetAvailableConnections().Count + currentUsed) < sectionRoom.room._minConnectionTotal)
                {
                    _isHardConstraint = true;
                }

                return 1;
            }
        }

        return 0;
    }

    public bool PreEvaluate(SectionDefinition sectionDefinition, SectionDefinition.SectionRoom potentialRoom)
    {
        return true;
    }

    public bool IsHardConstraint()
    {
        return _isHardConstraint;
    }

    public void SetupDefinition(SectionDefinition sectionDefinition)
    {
    }

    public int GetPriority ()
    {
        return 10;
    }
}
