/*
 * Turns on one object, as RandomToggleExclusive does, but never the same index twice in a row. The
 * last index is shared by the flagged and no-flag lists.
 */
using UnityEngine;

// like RandomToggleExclusive, does not toggle twice in successive instances (consecutive rooms ect..)
public class RandomToggleExclusiveMemory : RandomToggle
{
    public int initialPositionIndex = 0;
    private int oldObjID = -1;

    protected override void Start()
    {
        // Seeds the memory, so the first pick after Start avoids initialPositionIndex. A toggle
        // run before Start sees -1, so any index can come out.
        oldObjID = initialPositionIndex;
        base.Start();
    }
    protected override void ExecuteToggleInternal(float effectiveProbability)
    {
        if (FlagAllowToggle() && UnityEngine.Random.value <= effectiveProbability && objectsToToggle.Length > 0)
        {
            // With one object the index is 0 and the loop is skipped. Otherwise the index re-rolls
            // until it differs from the last one; with 3 objects and last 1, it keeps rolling
            // until it gets 0 or 2.
            int newObjID = objectsToToggle.Length == 1 ? 0 : oldObjID;
            while(newObjID == oldObjID && objectsToToggle.Length != 1)
            {
                newObjID = UnityEngine.Random.Range(0, objectsToToggle.Length);
            }
            oldObjID = newObjID;
            for (int i = 0; i < objectsToToggle.Length; ++i)
            {
                if (i == newObjID)
                {
                    objectsToToggle[i].SetActive(true);
                }
            }
        }

        if (FlagAllowToggle() == false && UnityEngine.Random.value <= effectiveProbability && _noFlagObjectsToToggle.Length > 0)
        {
            int newObjID = _noFlagObjectsToToggle.Length == 1 ? 0 : oldObjID;
            while (newObjID == oldObjID && _noFlagObjectsToToggle.Length != 1)
            {
                newObjID = UnityEngine.Random.Range(0, _noFlagObjectsToToggle.Length);
            }
            oldObjID = newObjID;
            for (int i = 0; i < _noFlagObjectsToToggle.Length; ++i)
            {
                if (i == newObjID)
                {
                    _noFlagObjectsToToggle[i].SetActive(true);
                }
            }
        }
    }
}
