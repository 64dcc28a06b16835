/*
 * Turns on at most one object from the list the flag selects: the flagged list when the flag
 * allows, otherwise the no-flag list. The choice is a uniform index after one probability roll.
 * The base has already switched all of them off, and a null at the chosen index leaves nothing on.
 */
using UnityEngine;

public class RandomToggleExclusive : RandomToggle
{
    protected override void ExecuteToggleInternal(float effectiveProbability)
    {
        if (FlagAllowToggle() && Random.value <= effectiveProbability && objectsToToggle.Length > 0)
        {
            int toggledIndex = Random.Range(0, objectsToToggle.Length);
            for (int i = 0; i < objectsToToggle.Length; ++i)
            {
                if (i == toggledIndex && objectsToToggle[i] != null)
                {
                    objectsToToggle[i].SetActive(true);
                }
            }
        }

        if (FlagAllowToggle() == false && Random.value <= effectiveProbability && _noFlagObjectsToToggle.Length > 0)
        {
            int toggledIndex = Random.Range(0, _noFlagObjectsToToggle.Length);
            for (int i = 0; i < _noFlagObjectsToToggle.Length; ++i)
            {
                if (i == toggledIndex && _noFlagObjectsToToggle[i] != null)
                {
                    _noFlagObjectsToToggle[i].SetActive(true);
                }
            }
        }

    }
}
