/*
 * Holds a boss in a timed stasis state that starts when any listed save-game flag is set, and ends
 * after a time limit or after enough accumulated damage. Ending stasis removes every listed flag
 * from the current save. Pawn value changes and flag changes arrive through subscriptions made in
 * OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossStasisController : MonoBehaviour, IFlagListener
{
    public Pawn _pawn;
    public float _maximumStasisTime;
    public float _maximumStasisDamageRatio;
    public List<GameFlag> _stasisFlags = new List<GameFlag>();

    private bool _isInStasis;
    private float _statisTime;
    private float _stasisDamage;

    void OnEnable()
    {
        _pawn.ValueChanged += HealthDamage;
        SaveManager.GetInstance ().currentSaveGame.AddFlagListener (this);
    }
    void OnDisable()
    {
        _pawn.ValueChanged -= HealthDamage;
        SaveManager.GetInstance ().currentSaveGame.RemoveFlagListener (this);
    }
    void Update()
    {

        if (_isInStasis)
        {
            if (_statisTime >= _maximumStasisTime)
            {
                EndStasis();
                return;
            }

            // Time is added after the check, so stasis ends on the first frame where the
            // accumulated time has already reached the limit.
            _statisTime += Time.deltaTime;
        }
    }

    public void FlagChanged (GameFlag flag, bool hasFlag)
    {
        if (hasFlag && _stasisFlags.Contains(flag))
        {
            StartStais();
        }
    }
    public bool IsTemporary()
    {
        return true;
    }


    void HealthDamage(float healthChange, float newHealth)
    {
        // Subtracting healthChange makes a negative change (health lost) raise the total; with
        // maxHealth 1000 and ratio 0.2, stasis ends once 200 health in total has been lost.
        _stasisDamage -= healthChange;
        if (_stasisDamage >= _pawn.maxHealth * _maximumStasisDamageRatio)
        {
            EndStasis();
        }
    }

    void StartStais()
    {
        // Both counters restart, so a flag set again during stasis gives a fresh time and damage
        // allowance.
        _statisTime = 0f;
        _stasisDamage = 0f;
        _isInStasis = true;
    }
    void EndStasis()
    {
        foreach (GameFlag flag in _stasisFlags)
        {
            SaveManager.GetInstance().currentSaveGame.RemoveFlag(flag, true);
        }
        _isInStasis = false;
    }
}
