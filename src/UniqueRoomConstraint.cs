/*
 * Allows at most one room from _uniqueRoomChoices per section and enforces this only in
 * PreEvaluate; EvaluateConstraint always scores 0. It is a hard constraint with priority 150.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniqueRoomConstraint : IGenerationConstraint
{
	public List<RoomDefinition> _uniqueRoomChoices;

	public UniqueRoomConstraint(List<RoomDefinition> uniqueRoomChoices)
	{
		_uniqueRoomChoices = uniqueRoomChoices;
	}

	public UniqueRoomConstraint(RoomDefinition uniqueRoom)
	{
		_uniqueRoomChoices = new List<RoomDefinition>();
		_uniqueRoomChoices.Add(uniqueRoom);
	}

	public int EvaluateConstraint(SectionDefinition sectionDefinition)
	{
		return 0;
	}

	public bool PreEvaluate(SectionDefinition sectionDefinition, SectionDefinition.SectionRoom potentialRoom)
	{
		// A candidate from the set is rejected as soon as any room in the section uses any
		// definition in the set, so the choices exclude one another rather than each being unique.
		// Candidates outside the set always pass.
		if (_uniqueRoomChoices.Contains(potentialRoom.room))
		{
			for (int i = 0; i < sectionDefinition._rooms.Count; i++)
			{
				SectionDefinition.SectionRoom sectionRoom = sectionDefinition._rooms[i];
				if (_uniqueRoomChoices.Contains(sectionRoom.room))
				{
					return false;
				}
			}
		}

		return true;
	}

	public bool IsHardConstraint()
	{
		return true;
	}

	public void SetupDefinition(SectionDefinition sectionDefinition)
	{

	}

	public int GetPriority()
	{
		return 150;
	}
}
