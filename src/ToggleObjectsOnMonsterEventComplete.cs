/*
 * Activates and deactivates two object lists when a given event reports completion. Start attaches
 * the handler once and OnDisable detaches it; Start does not run again, so a re-enabled component
 * stays detached. With toggleOnce, the handler also detaches itself after the first completion;
 * otherwise every completion applies the states again.
 */
using UnityEngine;

public class ToggleObjectsOnMonsterEventComplete : MonoBehaviour
{
    public GameObject[] _enableWhenEventComplete;
    public GameObject[] _disableWhenEventComplete;
    public BaseEvent _monsterEventRequired;
    public bool toggleOnce = true;

    private void Start()
    {
        if (_monsterEventRequired != null)
        {
            // With no event assigned, nothing is attached and the objects are never changed.
            _monsterEventRequired.EventCompleted += EventCompleted;
        }
    }

    private void OnDisable()
    {
        if (_monsterEventRequired != null)
        {
            _monsterEventRequired.EventCompleted -= EventCompleted;
        }
    }

    private void EventCompleted(BaseEvent baseEvent)
    {
        GameObject[] enableWhenEventComplete = _enableWhenEventComplete;
        foreach (GameObject gameObject in enableWhenEventComplete)
        {
            gameObject.SetActive(true);
        }

        GameObject[] disableWhenEventComplete = _disableWhenEventComplete;
        foreach (GameObject gameObject2 in disableWhenEventComplete)
        {
            gameObject2.SetActive(false);
        }

        if (toggleOnce)
        {
            _monsterEventRequired.EventCompleted -= EventCompleted;
        }
    }
}
