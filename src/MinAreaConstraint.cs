/*
 * Scores the shortfall of non-connection rooms below _minNbRoom, and 0 once it is met; for
 * example, a minimum of 5 with 3 non-connection rooms scores 2.
 */
using UnityEngine;

public class MinAreaConstraint : BaseGenerationConstraint
{
    public int _minNbRoom = 1;
    int _nbConnection = -1;

    public override int EvaluateConstraint(SectionDefinition sectionDefinition)
    {
		// The connection count is taken from the first section evaluated and reused on all later
		// calls.
		if(_nbConnection == -1)
        {
            _nbConnection = 0;
            foreach (SectionDefinition.SectionRoom room in sectionDefinition._rooms)
            {
                if (room.room.isConnection)
                    _nbConnection++;
            }
        }

		int nbRoom = sectionDefinition._rooms.Count - _nbConnection;
        return Mathf.Max(0, (_minNbRoom - nbRoom));
    }
}
