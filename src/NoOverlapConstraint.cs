/*
 * Prevents overlap at placement time only. PreEvaluate rejects a candidate whose width-by-height
 * rectangle at its position overlaps the rectangle of any room already in the section.
 * EvaluateConstraint always scores 0. It is a hard constraint with priority 90.
 */
using UnityEngine;

public class NoOverlapConstraint : IGenerationConstraint
{
    public int EvaluateConstraint(SectionDefinition sectionDefinition)
    {
        return 0;
    }

    /// <summary> Return true is the room overlap  </summary>
    bool IsRoomOverlapping(SectionDefinition.SectionRoom room1, SectionDefinition sectionDefinition)
    {
        Rect rect1 = new Rect(room1.position, new Vector2(room1.room._roomWidth, room1.room._roomHeight));
        // The scan stops at the first overlapping room, and an empty section never reports an
        // overlap.
        for (int i = 0; i < sectionDefinition._rooms.Count; i++)
        {
            SectionDefinition.SectionRoom room2 = sectionDefinition._rooms[i];
            Rect rect2 = new Rect(room2.position, new Vector2(room2.room._roomWidth, room2.room._roomHeight));

            if (rect1.Overlaps(rect2))
            {
                return true;
            }
        }

        return false;
    }

    public bool PreEvaluate(SectionDefinition sectionDefinition, SectionDefinition.SectionRoom potentialRoom)
    {
        return !IsRoomOverlapping(potentialRoom, sectionDefinition);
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
        return 90;
    }
}
