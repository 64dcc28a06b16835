/*
 * Scores how far the count of non-connection rooms exceeds _maxNbRoom, as a hard constraint; for
 * example, 12 non-connection rooms with a maximum of 10 score 2.
 */
using UnityEngine;

public class MaxAreaConstraint : BaseGenerationConstraint
{
    public int _maxNbRoom = 10000;
    int _nbConnection = -1;


    public override int EvaluateConstraint(SectionDefinition sectionDefinition)
    {
        // -1 marks the connection count as not yet taken; it is counted on the first call only and
        // reused for every later section.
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
        return Mathf.Max(0, (nbRoom - _maxNbRoom));
    }

    public override bool IsHardConstraint()
    {
        return true;
    }
}
