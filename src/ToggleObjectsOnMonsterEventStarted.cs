/*
 * Activates and deactivates two object lists when a given event reports that it has started. The
 * handler is attached in Start, which runs only once, and removed in OnDisable, so re-enabling the
 * component does not attach it again.
 */
using UnityEngine;

public class ToggleObjectsOnMonsterEventStarted : MonoBehaviour
{
    public GameObject[] _enableWhenEventStarted;
    public GameObject[] _disableWhenEventStarted;
    public BaseEvent _monsterEventRequired;
    public bool toggleOnce = true;

    private void Start()
    {
        if (_monsterEventRequired != null)
        {
            _monsterEventRequired.EventStarted += EventStarted;
        }
    }

    private void OnDisable()
    {
        if (_monsterEventRequired != null)
        {
            _monsterEventRequired.EventStarted -= EventStarted;
        }
    }

    private void EventStarted(BaseEvent baseEvent)
    {
        GameObject[] enableWhenEventStarted = _enableWhenEventStarted;
        foreach (GameObject gameObject in enableWhenEventStarted)
        {
            gameObject.SetActive(true);
        }

        GameObject[] disableWhenEventStarted = _disableWhenEventStarted;
        foreach (GameObject gameObject2 in disableWhenEventStarted)
        {
            gameObject2.SetActive(false);
        }

        if (toggleOnce)
        {
            // With toggleOnce, the handler removes itself, so only the first start changes the
            // objects; otherwise each start applies the states again.
            _monsterEventRequired.EventStarted -= EventStarted;
        }
    }
}
