/*
 * When enabled, picks one of several candidate groups by how far each group's target lies from
 * this object, then activates every object in that group. OnEnable reads the rule from
 * _smartTarget and calls either the furthest search or the closest search. Each search asks every
 * candidate's ObjectTarget for the target nearest this transform, measures the squared 2D distance
 * to it and keeps the best candidate. Only the winning group's objects are switched on; the other
 * groups are left as they are.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class SmartToggleOnEnable : MonoBehaviour
{
    public TargetDefine _smartTarget;

    #region Serializable Classes

    [Serializable]
    public class TargetDefine
    {
        /// <summary>
        /// Candidates are compared in list order, and the comparisons are strict, so on equal
        /// distances the earlier entry wins.
        /// </summary>
        public List<ToggleDefine> _multiplePossibleTargets = new List<ToggleDefine>();
        public ChooseTargetType _targetType;
    }

    [Serializable]
    public class ToggleDefine
    {
        /// <summary>
        /// Asked for its target closest to this object; that target's position is what this group
        /// is ranked by.
        /// </summary>
        public ObjectTarget _target;
        public List<GameObject> _objectsToToggle = new List<GameObject>();
    }

    #endregion

    #region Enums

    public enum ChooseTargetType { BY_MAX_DISTANCE, BY_MIN_DISTANCE }

    #endregion

    void OnEnable()
    {
        // Without a definition or list nothing is toggled. An empty list also toggles nothing,
        // because no candidate is ever chosen.
        if (_smartTarget != null && _smartTarget._multiplePossibleTargets != null)
        {
            switch (_smartTarget._targetType)
            {
                case ChooseTargetType.BY_MAX_DISTANCE:
                    EnableFurthestTarget();
                    break;
                case ChooseTargetType.BY_MIN_DISTANCE:
                    EnableClosestTarget();
                    break;
            }
        }
    }

    void EnableFurthestTarget()
    {
        Vector2 targetPosition;
        Vector2 currentPosition;
        // Starts at 0, and a candidate needs a strictly greater squared distance, so a target
        // sitting exactly on this object's x,y is never chosen by this search.
        float maxDistance = 0f;
        ToggleDefine closestDefinitionChoice = null;

        for (int i = 0; i < _smartTarget._multiplePossibleTargets.Count; i++)
        {
            targetPosition = _smartTarget._multiplePossibleTargets[i]._target.GetClosestTarget(transform, float.MaxValue).transform.position;
            currentPosition = gameObject.transform.position;
            // Squared distance in x,y only, since Vector2 drops z. Ranking by it gives the same
            // order as true distance without a square root. For example, targets 2 and 3 units
            // away give 4 and 9, so the furthest search picks the second one.
            float distance = (targetPosition - currentPosition).sqrMagnitude;
            if (maxDistance < distance)
            {
                maxDistance = distance;
                closestDefinitionChoice = _smartTarget._multiplePossibleTargets[i];
            }
        }

        if (closestDefinitionChoice == null)
        {
            return;
        }

        // Objects are only activated; objects in the groups that lose keep whatever state they
        // already had.
        for (int j = 0; j < closestDefinitionChoice._objectsToToggle.Count; j++)
        {
            closestDefinitionChoice._objectsToToggle[j].SetActive(true);
        }
    }

    void EnableClosestTarget()
    {
        Vector2 targetPosition;
        Vector2 currentPosition;
        // Starts at infinity so the first candidate is always taken; it is then replaced only by a
        // strictly closer one, e.g. squared distances 9 then 4 end on the 4.
        float minDistance = Mathf.Infinity;
        ToggleDefine closestDefinitionChoice = null;
        for (int i = 0; i < _smartTarget._multiplePossibleTargets.Count; i++)
        {
            targetPosition = _smartTarget._multiplePossibleTargets[i]._target.GetClosestTarget(transform, float.MaxValue).transform.position;
            currentPosition = gameObject.transform.position;
            float distance = (targetPosition - currentPosition).sqrMagnitude;
            if (minDistance > distance)
            {
                minDistance = distance;
                closestDefinitionChoice = _smartTarget._multiplePossibleTargets[i];
            }
        }

        if (closestDefinitionChoice == null)
        {
            return;
        }

        for (int j = 0; j < closestDefinitionChoice._objectsToToggle.Count; j++)
        {
            closestDefinitionChoice._objectsToToggle[j].SetActive(true);
        }
    }
}
