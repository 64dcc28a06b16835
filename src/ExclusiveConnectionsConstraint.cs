/*
 * Fails a section when any single room uses more than one connection whose label is in
 * _exclusiveLabels; it is a hard constraint with priority 40. A labelled connection without an
 * optional blocker always counts. One with a blocker counts only when its neighbor entry has a
 * real room attached, so unused blockable exits are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExclusiveConnectionsConstraint : BaseGenerationConstraint
{
	public List<string> _exclusiveLabels = new List<string>();

	public override int EvaluateConstraint (SectionDefinition sectionDefinition)
	{
		foreach (SectionDefinition.SectionRoom sectionRoom in sectionDefinition._rooms)
		{
			int numberOfExclusiveConnections = 0;
            foreach (RoomConnection connection in sectionRoom.room._connections)
            {
                // Find returns null both when the label is absent and when the matched label is
                // itself null, so a null label never counts as exclusive.
                if (_exclusiveLabels.Find(p => p == connection.label) != null)
                {
                    if (connection.optionalBlocker != null)
                    {
						
                        SectionDefinition.RoomNeighbor neighbor = sectionRoom.neighbors.Find(p => (p.connection == connection));
						if (neighbor != null && neighbor.room != null) 
						{
							numberOfExclusiveConnections++;

							if (numberOfExclusiveConnections > 1)
								return 1;
						}
					}
                    else
                    {
                        numberOfExclusiveConnections++;

                        if (numberOfExclusiveConnections > 1)
							return 1;
                    }
                 }
            }
		}

		return 0;
	}

	public override bool IsHardConstraint()
	{
		return true;
	}

	public override int GetPriority ()
	{
		return 40;
	}
}
