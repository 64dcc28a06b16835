/*
 * Counts how many checked objects have their own active flag equal to _isActive. When at least
 * _counter of them do, it activates one list and deactivates another. OnEnable runs the check
 * once, and CheckState is public so other code can run it again. With _setOppositeStateIfFalse, a
 * failed check applies the reverse states; otherwise a failed check changes nothing.
 */
using UnityEngine;

public class ToggleOnObjectsState : MonoBehaviour
{
    [Tooltip("Objects whose state will be checked")]
    public GameObject[] _gameObjectsToCheck;

    [Space(14f)]
    [Tooltip("Minimum number of objects respecting condition")]
    public int _counter;

    public bool _forceToggles;

    public bool _setOppositeStateIfFalse;

    [Tooltip("If false, will check if they are inactive")]
    public bool _isActive = true;

    [Space(14f)]
    public GameObject[] _enableWhenConditionMet;

    public GameObject[] _disableWhenConditionMet;

    private int _stateCounter;

    private void OnEnable()
    {
        CheckState();
    }

    public void CheckState()
    {
        _stateCounter = 0;
        for (int i = 0; i < _gameObjectsToCheck.Length; i++)
        {
            // activeSelf is the object's own flag, so an object under an inactive parent still
            // counts as active.
            if (_gameObjectsToCheck[i].activeSelf == _isActive)
            {
                _stateCounter++;
            }
        }

        // For example, three checked objects with two active, _isActive true and _counter 2 meet
        // the condition. A _counter of 0 or less is always met.
        if (_stateCounter >= _counter)
        {
            for (int j = 0; j < _enableWhenConditionMet.Length; j++)
            {
                // Forcing first sets the opposite state, so the final call always changes the
                // state and the object's enable or disable callbacks run.
                if (_forceToggles)
                {
                    _enableWhenConditionMet[j].SetActive(false);
                }

                _enableWhenConditionMet[j].SetActive(true);
            }

            for (int k = 0; k < _disableWhenConditionMet.Length; k++)
            {
                if (_forceToggles)
                {
                    _disableWhenConditionMet[k].SetActive(true);
                }

                _disableWhenConditionMet[k].SetActive(false);
            }
        }
        else if (_setOppositeStateIfFalse)
        {
            // The reverse of the met branch: the enable list is switched off and the disable list
            // is switched on.
            for (int l = 0; l < _enableWhenConditionMet.Length; l++)
            {
                if (_forceToggles)
                {
                    _enableWhenConditionMet[l].SetActive(true);
                }

                _enableWhenConditionMet[l].SetActive(false);
            }

            for (int m = 0; m < _disableWhenConditionMet.Length; m++)
            {
                if (_forceToggles)
                {
                    _disableWhenConditionMet[m].SetActive(false);
                }

                _disableWhenConditionMet[m].SetActive(true);
            }
        }
    }
}
