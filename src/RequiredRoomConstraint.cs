/*
 * Scores 1000 when no room in the section uses _requiredRoom, matched by definition reference, and
 * 0 otherwise. As a soft constraint with priority 0, it penalises a section missing that room
 * rather than rejecting it.
 */
using UnityEngine;

public class RequiredRoomConstraint : IGenerationConstraint
{
    public RoomDefinition _requiredRoom;

    public RequiredRoomConstraint(RoomDefinition requiredRoom)
    {
        _requiredRoom = requiredRoom;
    }

    public int EvaluateConstraint(SectionDefinition sectionDefinition)
    {
        if(sectionDefinition._rooms.Find(p => p.room == _requiredRoom) == null)
        {
            return 1000;
        }

        return 0;
    }

    public bool IsHardConstraint()
    {
        return false;
    }

    public void SetupDefinition(SectionDefinition sectionDefinition)
    {
    }

    public bool PreEvaluate(SectionDefinition sectionDefinition, SectionDefinition.SectionRoom potentialRoom)
    {
        return true;
    }

    public int GetPriority ()
    {
        return 0;
    }
}
