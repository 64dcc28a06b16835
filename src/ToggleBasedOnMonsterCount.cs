/*
 * Enables or disables another script depending on whether the current monster count has reached a
 * target read from balance data. Awake fixes the target once, and Update recounts from
 * GameUtil.monsterCounter every frame and sets the script's enabled state. OnDisable re-enables
 * the script if it was left off.
 */
using UnityEngine;

public class ToggleBasedOnMonsterCount : MonoBehaviour
{
    [Tooltip("Script will be disabled when monster count is reached")]
    public MonoBehaviour _targetScript;
    [Tooltip("Normal monsters count as 1, elites count as 1000")]
    public BalanceDataBundle _targetMonsterCount;
    public bool _ignoreElitesInCount = true;
    public bool _enableOnMonsterCountInstead;
    private int _currentMonsterCount;
    private int _usedTargetMonsterCount;

    private void Awake()
    {
        if (_targetScript == null)
        {
            // Without a script there is nothing to drive, so Update is turned off.
            base.enabled = false;
        }

        // Read only once here. A fractional value is truncated, so 7.9 becomes 7.
        _usedTargetMonsterCount = (int)(float)_targetMonsterCount;
    }

    private void Update()
    {
        CalculateMonsterCount();
        // At or above the target, the script takes the value of _enableOnMonsterCountInstead;
        // below the target, it takes the opposite. For example, with a target of 10, a count of 12
        // and the flag false, the script is disabled.
        if (_usedTargetMonsterCount <= _currentMonsterCount)
        {
            _targetScript.enabled = _enableOnMonsterCountInstead;
        }
        else
        {
            _targetScript.enabled = !_enableOnMonsterCountInstead;
        }
    }

    private void CalculateMonsterCount()
    {
        if (_ignoreElitesInCount)
        {
            // Keeps only the remainder below 1000, so a counter of 2005 counts as 5.
            _currentMonsterCount = GameUtil.monsterCounter % 1000;
        }
        else
        {
            _currentMonsterCount = GameUtil.monsterCounter;
        }
    }

    private void OnDisable()
    {
        if (_targetScript != null && !_targetScript.enabled)
        {
            _targetScript.enabled = true;
        }
    }
}
