/*
 * Soft generation constraint that penalises a section for each open doorway left unconnected. The
 * score counts every connection that has no optional blocker and is not used by any neighbour link
 * of its placed room. The uniform flag turns that count into a yes/no penalty.
 */
using System;

public class ClosedSectionConstraint : IGenerationConstraint
{
	private bool _uniformPenalty;

	public ClosedSectionConstraint(bool uniformPenalty)
	{
		_uniformPenalty = uniformPenalty;
	}

	public int EvaluateConstraint(SectionDefinition sectionDefinition)
	{
		int num = 0;
		for (int i = 0; i < sectionDefinition._rooms.Count; i++)
		{
			SectionDefinition.SectionRoom sectionRoom = sectionDefinition._rooms[i];
			for (int j = 0; j < sectionRoom.room._connections.Count; j++)
			{
				RoomConnection connection = sectionRoom.room._connections[j];
				// A connection counts as dangling only when it has no optional blocker and no
				// neighbour entry references that exact connection object (reference equality).
				if (!(connection.optionalBlocker != null) && sectionRoom.neighbors.Find((SectionDefinition.RoomNeighbor p) => (object)p.connection == (object)connection) == null)
				{
					num++;
				}
			}
		}
		// Example: with 3 dangling connections this returns 3 normally, or 1 when _uniformPenalty
		// is set; with none it returns 0 either way.
		return (!_uniformPenalty) ? num : Math.Min(1, num);
	}

	public bool PreEvaluate(SectionDefinition sectionDefinition, SectionDefinition.SectionRoom potentialRoom)
	{
		return true;
	}

	public bool IsHardConstraint()
	{
		return false;
	}

	public void SetupDefinition(SectionDefinition sectionDefinition)
	{
	}

	public int GetPriority()
	{
		return 0;
	}
}
