/*
 * Limits how many rooms of _specialType a section has and keeps them away from selected
 * connectors. PrepareConstraint must run first; it keeps only connectors whose label has a
 * DistanceToConnector entry. EvaluateConstraint then fails hard when there are too many special
 * rooms or one sits too close to such a connector. It scores 200 per missing room below
 * _minNbRoom, and IsHardConstraint reports the last evaluation.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialRoomConstraint : BaseGenerationConstraint
{
    public SpecialRoomType _specialType;
    bool _isHardConstraint;
    public int _minNbRoom = 1;
    public int _maxNbRoom = 3;
    public List<DistanceToConnector> _distanceToConnectors = new List<DistanceToConnector>();
    List<RoomDefinition> _connectors = new List<RoomDefinition>();

    [System.Serializable]
    public class DistanceToConnector
    {
        public string label;
        public int minRoomDistance;
    }

    public virtual void PrepareConstraint(List<RoomDefinition> connectors)
    {
        // The list is copied first so that RemoveAll does not alter the caller's list.
        _connectors = new List<RoomDefinition>(connectors);
        _connectors.RemoveAll(p1 => _distanceToConnectors.Find(p2 => p2.label == p1.connectionLabel) == null);
    }

    public override int EvaluateConstraint(SectionDefinition sectionDefinition)
    {
        _isHardConstraint = false;
        List<SectionDefinition.SectionRoom> rooms = new List<SectionDefinition.SectionRoom>();
        foreach (SectionDefinition.SectionRoom room in sectionDefinition._rooms)
        {
            if (room.room.IsSpecialRoomType(_specialType))
            {
                rooms.Add(room);
            }
        }

        // The maximum is checked before the distance and minimum tests, so an excess returns 1 as
        // hard whatever else holds.
        if (rooms.Count > _maxNbRoom)
        {
            _isHardConstraint = true;
            return 1;
        }

        if (_connectors.Count > 0)
        {
            foreach (SectionDefinition.SectionRoom room in sectionDefinition._rooms)
            {
                if (room.room.isConnection && _connectors.Contains(room.room))
                {
                    DistanceToConnector constraintDistance = _distanceToConnectors.Find(p => p.label == room.room.connectionLabel);
                    foreach (SectionDefinition.SectionRoom r in rooms)
                    {
                        int distance = sectionDefinition.CalculateDistanceBetweenConnectors(room, r);
                        // A negative distance is never treated as too close; for example, a
                        // minRoomDistance of 3 rejects distances 0, 1 and 2.
                        if (distance > -1 && distance < constraintDistance.minRoomDistance)
                        {
                            _isHardConstraint = true;
                            return 1;
                        }
                    }
                }
            }
        }

        if (rooms.Count < _minNbRoom)
        {
            // For example, a minimum of 2 with no special rooms scores 400 but stays soft.
            return ((_minNbRoom - rooms.Count) * 200);
        }

        return 0;
    }

    public override bool IsHardConstraint()
    {
        return _isHardConstraint;
    }

    public override int GetPriority ()
    {
        return 10;
    }
}
