/*
 * Fails a section with a score of 1, as a hard constraint, when a non-filler game room has a
 * neighbor built from the same room definition. Filler rooms and non-game rooms may sit next to
 * copies of themselves.
 */
using UnityEngine;

public class NoIdenticalNeighborsConstraint : IGenerationConstraint
{
	public int EvaluateConstraint(SectionDefinition sectionDefinition)
	{
		foreach(SectionDefinition.SectionRoom room in sectionDefinition._rooms)
		{
			if(!room.room._isFillerRoom && room.room.isGameRoom)
			{
				foreach(SectionDefinition.RoomNeighbor neighbor in room.neighbors)
				{
					if (neighbor.room != null && neighbor.room.room == room.room)
						return 1;
				}
			}
		}

		return 0;
	}

    public void SetupDefinition(SectionDefinition sectionDefinition)
    {
    }

	public bool PreEvaluate(SectionDefinition sectionDefinition, SectionDefinition.SectionRoom potentialRoom)
	{
		return true;
	}

	public bool IsHardConstraint()
	{
		return true;
	}

	public int GetPriority ()
	{
		return 70;
	}
}
