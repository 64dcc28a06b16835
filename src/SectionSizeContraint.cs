/*
 * Keeps rooms inside a _width by _height area anchored at the origin. PreEvaluate rejects a
 * candidate whose rectangle leaves the area. EvaluateConstraint also fails a section when a
 * non-connection room has a blocker-less connection with no neighbor entry whose point lies on or
 * beyond the boundary. It is a hard constraint with priority 110.
 */
using UnityEngine;

public class SectionSizeContraint : IGenerationConstraint 
{
	public float _width;
	public float _height;

	public SectionSizeContraint(float width, float height)
	{
		_width = width;
		_height = height;
	}

	bool IsRoomOutsideGeneration(SectionDefinition.SectionRoom sectionRoom)
	{
		// Edges may touch the bounds: a room 4 wide at x 6 fits a width of 10 (6 + 4 = 10), while
		// at x 7 it does not.
		if ((sectionRoom.position.y + sectionRoom.room._roomHeight) > _height || (sectionRoom.position.x + sectionRoom.room._roomWidth) > _width || sectionRoom.position.x < 0 || sectionRoom.position.y < 0)
		{
			return true;
		}
		return false;
	}

    bool IsConnectionPointOutside(SectionDefinition.SectionRoom sectionRoom)
    {
        for(int i = 0; i < sectionRoom.room._connections.Count; i++)
        {
            RoomConnection connection = sectionRoom.room._connections[i];
            if(connection.optionalBlocker == null)
            {
                if (sectionRoom.neighbors.Find(p => (p.connection == connection)) == null)
                {
					Vector2 position = sectionRoom.position + connection.connection.position;
					// Unlike the room test this one is strict, so an open connection point lying
					// exactly on an edge, such as x = 0, counts as outside.
					if (position.x <= 0 || position.x >= _width || position.y <= 0 || position.y >= _height)
					{
						return true;
					}
                }
            }
        }

        return false;
    }

	public int EvaluateConstraint (SectionDefinition sectionDefinition)
	{
		for (int i = 0; i < sectionDefinition._rooms.Count; i++)
		{
			SectionDefinition.SectionRoom sectionRoom = sectionDefinition._rooms[i];
            if (sectionRoom.room.isConnection)
                continue;

			if (IsRoomOutsideGeneration(sectionRoom) || IsConnectionPointOutside(sectionRoom))
			{
				return 1;
			}
		}

		return 0;
	}

    public bool PreEvaluate(SectionDefinition sectionDefinition, SectionDefinition.SectionRoom potentialRoom)
    {
		return !IsRoomOutsideGeneration(potentialRoom);
    }

	public bool IsHardConstraint()
	{
		return true;
	}

    public void SetupDefinition(SectionDefinition definition)
    {
    }

	public int GetPriority ()
	{
        return 110;
	}
}
