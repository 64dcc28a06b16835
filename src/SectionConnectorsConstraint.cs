/*
 * Checks the path distance between every pair of connector rooms present in a section. Each
 * connector with no neighbor entries costs 2000, and each pair outside [minimum, maximum] costs
 * 100. The constraint turns hard when a pair is too close or a distance lookup returns -2 in
 * either direction. IsHardConstraint reflects the last EvaluateConstraint call.
 */
using System.Collections.Generic;
using UnityEngine;

public class SectionConnectorsConstraint : IGenerationConstraint
{ 
	private List<RoomDefinition> _connectors = new List<RoomDefinition>();
	private int _minimumDistance = 5;
	private int _maximumDistance;
	private bool _isHardConstraint;

    public SectionConnectorsConstraint(List<RoomDefinition> connectors, int minimumDistance, int maximumDistance)
	{
        _connectors = connectors;
		_minimumDistance = minimumDistance;
		// A non-positive maximum means no upper limit and is replaced by 10000.
		_maximumDistance = maximumDistance > 0 ? maximumDistance : 10000;
	}

	public SectionConnectorsConstraint(RoomDefinition connector1, RoomDefinition connector2, int minimumDistance, int maximumDistance)
	{
		_connectors = new List<RoomDefinition>();
		_connectors.Add(connector1);
		_connectors.Add(connector2);
		_minimumDistance = minimumDistance;
		_maximumDistance = maximumDistance > 0 ? maximumDistance : 10000;
	}

    public int EvaluateConstraint(SectionDefinition sectionDefinition)
    {
		int totalValue = 0;
        _isHardConstraint = false;

		List<SectionDefinition.SectionRoom> rooms = new List<SectionDefinition.SectionRoom>();
		for (int i = 0; i < sectionDefinition._rooms.Count; i++)
		{
			SectionDefinition.SectionRoom room = sectionDefinition._rooms[i];
			if (_connectors.Contains(room.room))
			{
                // This counts neighbor entries, including entries that have no room attached.
                if (room.neighbors.Count == 0)
                    totalValue += 2000;

				rooms.Add(room);
			}

		}

		for (int i = 0; i < rooms.Count; i++)
		{
			// j starts after i so each unordered pair is measured once; for example, 3 connectors
			// give 3 pairs.
			for (int j = i + 1; j < rooms.Count; j++)
			{
				SectionDefinition.SectionRoom connector1 = rooms[i];
				SectionDefinition.SectionRoom connector2 = rooms[j];

				int distance = sectionDefinition.CalculateDistanceBetweenConnectors(connector1, connector2);
                if (distance < _minimumDistance || distance > _maximumDistance)
                {
                    // A non-negative distance is hard only when it is below the minimum. For a
                    // negative result the lookup is repeated in reverse, and only -2 from either
                    // direction is hard; any other negative result just adds the 100.
                    if (distance > -1)
                    {
                        if(distance < _minimumDistance)
                            _isHardConstraint =  true;
                    }
                    else
                    {
						if(distance == -2 || sectionDefinition.CalculateDistanceBetweenConnectors(connector2, connector1) == -2)
						{
							_isHardConstraint = true;
						}
                    }
                    totalValue += 100;
                }
			}
		}

		return totalValue;
    }

	public bool IsHardConstraint()
	{
        return _isHardConstraint;
	}

    public bool PreEvaluate(SectionDefinition sectionDefinition, SectionDefinition.SectionRoom potentialRoom)
    {
		return true;
    }

	public void SetupDefinition(SectionDefinition sectionDefinition)
	{

	}

	public int GetPriority ()
	{
		return 10;
	}
}
