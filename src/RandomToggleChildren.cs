using UnityEngine;
// Expands upon RandomToggle, allowed a simple way to get all children of a gameobject as an array
// the array is generated each time the toggle is executed

public class RandomToggleChildren : RandomToggleExclusive
{
    public bool _isExclusive;
    /// <summary>
    /// The array is rebuilt from the current children on every toggle, so any inspector assignment
    /// is overwritten; the children are turned off before any is picked.
    /// </summary>
    protected override void ExecuteToggleInternal(float effectiveProbability)
    {
        PopulateArray();
        DeactivateAll();

        // effective probability was computed by base class in addition to the children
        if (_isExclusive)
        {
            // The exclusive path picks at most one child.
            base.ExecuteToggleInternal(effectiveProbability);
        }
        else
        {
            // Non-exclusive path rolls each child independently. Unlike the base class, it does
            // not skip null entries.
            foreach (GameObject gameObject in objectsToToggle)
            {
                if (Random.value <= effectiveProbability && FlagAllowToggle())
                {
                    gameObject.SetActive(true);
                }
            }

            foreach (GameObject gameObject in _noFlagObjectsToToggle)
            {
                if (UnityEngine.Random.value <= effectiveProbability && !FlagAllowToggle())
                {
                    gameObject.SetActive(true);
                }
            }
        }
    }

    public void PopulateArray()
    {
        objectsToToggle = new GameObject[transform.childCount];
        for (int i = 0; i < transform.childCount; ++i)
        {
            objectsToToggle[i] = transform.GetChild(i).gameObject;
        }
    }
}
