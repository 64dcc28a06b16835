/*
 * Listens to the static corrupted-monster count event and flips two sets of objects. At a count of
 * zero or below, the first array is activated and the second deactivated. Any positive count
 * reverses both.
 */
using UnityEngine;

public class CorruptedMonsterCountToggle : MonoBehaviour 
{
    public EventManager _eventManager;

    [Tooltip("Enable when counter reaches 0")]
    public GameObject[] _gameObjectsToEnable;
    [Tooltip("Disable when counter reaches 0")]
    public GameObject[] _gameObjectsToDisable;

    void OnEnable()
    {
        // The event is static, so the matching unsubscribe in OnDisable stops calls to a disabled
        // or destroyed component.
        CorruptedMonster.CorruptedMonsterCountChanged += CheckCorrupterMonsterCount;
    }

    void OnDisable()
    {
        CorruptedMonster.CorruptedMonsterCountChanged -= CheckCorrupterMonsterCount;
    }

    private void CheckCorrupterMonsterCount(int count)
    {
        if(count <= 0)
        {
            ToggleOnCounterZero(true);
        }
        else
        {
            ToggleOnCounterZero(false);
        }
    }

    private void ToggleOnCounterZero(bool counterZero)
    {

        foreach (GameObject go in _gameObjectsToEnable)
        {
            go.SetActive(counterZero);
        }


        foreach (GameObject go in _gameObjectsToDisable)
        {
            go.SetActive(!counterZero);
        }
    }

}
