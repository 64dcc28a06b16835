/*
 * Each time the object is enabled, it changes the shared event manager's difficulty, either adding
 * the configured modifier or resetting it to zero, and can also freeze events for a given
 * distance.
 */
using UnityEngine;

public class ChangeDifficultyOnEnable : MonoBehaviour
{
    public float _difficultyModifier;

    [Tooltip("Default value 0.0 won't apply any freeze")]
    public float _freezeDistance;

    [Tooltip("If true it will set the difficulty modifier to 0 regardless of the value specified")]
    public bool _resetDifficultyToDefault;

    private void OnEnable()
    {
        EventManager mgr = GameUtil.EventManager;

        if(!_resetDifficultyToDefault)
        {
            mgr.difficulty += _difficultyModifier;
        }
        else
        {
            mgr.difficulty = 0;
        }

        // A freeze distance of zero or less skips the freeze.
        if(_freezeDistance > 0.0f)
        {
            mgr.FreezeEvents(_freezeDistance);
        }
    }
}
