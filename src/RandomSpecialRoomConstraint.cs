/*
 * Before generation, picks one entry of _constraintOdds by weight and sets both the minimum and
 * the maximum room count to its nbRooms. It then lets the base class filter the connectors.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomSpecialRoomConstraint : SpecialRoomConstraint
{
    [Header("This will override the min/max number of room when the generation start, said fields have no use in editor")]
    public List<ConstraintOdd> _constraintOdds = new List<ConstraintOdd>();
    
    [System.Serializable]
    public class ConstraintOdd
    {
        public int nbRooms;
        public float weigth = 1;
    }
    public override void PrepareConstraint(List<RoomDefinition> connectors)
    {
        _minNbRoom = 0;
        _maxNbRoom = 0;

        float totalWeigth = 0;
        for(int i = 0; i < _constraintOdds.Count; i++)
        {
            totalWeigth += _constraintOdds[i].weigth;
        }

        // This is a roulette pick. For example, weights 1 and 3 total 4; a draw of 2.5 fails the
        // first entry (1 < 2.5), drops to 1.5 and selects the second. With no entries both bounds
        // stay 0.
        float currentWeigth = totalWeigth * Random.value;
        for(int i = 0; i < _constraintOdds.Count; i++)
        {
            if(_constraintOdds[i].weigth >= currentWeigth)
            {
                _minNbRoom = _constraintOdds[i].nbRooms;
                _maxNbRoom = _constraintOdds[i].nbRooms;
                break;
            }
            currentWeigth -= _constraintOdds[i].weigth;
        }

        base.PrepareConstraint(connectors);
    }
}
