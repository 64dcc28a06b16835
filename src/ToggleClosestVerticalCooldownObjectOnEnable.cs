/*
 * Picks, from the available cooldown objects, the one whose vertical position is closest to the
 * nearest target found by `_target`; horizontal distance is ignored.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ToggleClosestVerticalCooldownObjectOnEnable : ToggleCooldownObjectOnEnable
{
    public ObjectTarget _target;

    protected override BaseCooldownObject SelectCooldownGroup(List<BaseCooldownObject> validGroups)
    {
        GameObject target = _target.GetClosestTarget(transform, float.MaxValue);

        BaseCooldownObject[] orderedByMinimumYDifference =
            validGroups
            .OrderBy((BaseCooldownObject p) => {
                return Mathf.Abs(p.transform.position.y - target.transform.position.y);
            })
            .ToArray();

        // Assumes at least one group is present, as the base coroutine only calls this with a
        // non-empty list; for equal distances `OrderBy` keeps the original list order.
        return orderedByMinimumYDifference[0];
    }
}
