/*
 * Stacks a multiplicative modifier on one upgrade each time the player's damage leaves a
 * non-player pawn at or under the health threshold. Each stack turns on the next visual in
 * _maxStacks, and the list length caps the stack count. Every qualifying hit restarts a timer.
 * When the timer runs out, all visuals go off and all stacks are removed at once.
 */
using System.Collections.Generic;
using UnityEngine;
public class StackModifiersOnEnable : IUIperkDescription
{
    [Header("Attribute receiving the stacks")]
    public UpgradeData.UpgradeType _stackUpgradeType;
    [Range(0,100f), Header("Ennemy health treshold to begin the stacking effect (%)"), Tooltip(" if the ennemy's health is under 0 %  (ennemy dead), become berserk for example.")]
    public float _healthTreshold;
    [Header("Stack modifier to apply (1.0 = 100%)"), Tooltip("Stacks getting applied on each kill (5 % more damage for example)")]
    public float _stackModifier = 1.05f; 
    [Header("Stacking max time duration (seconds)"), SerializeField, Tooltip("Be a berserk for 5 seconds max for example, if no refresh (new kill) occurs")]
    private float _timeBeforeDisable = 5.0f;
    [SerializeField, Tooltip("Use this to set the maximum stacks (max = list size) the effect can cumulate, each stack comes with a visual effect modifier")]
    private List<GameObject> _maxStacks = new List<GameObject>();

    private GameObject _visualEffectGo = null;
    private int _stacksCounter = 0;
   private void OnEnable()
    {
        GlobalPlayerPawn.RealDealtDamage += StackModifier;
    }
    private void OnDisable()
    {
        GlobalPlayerPawn.RealDealtDamage -= StackModifier;
    }

    private void StackModifier(float realDamage, DamageDefine damageDefine, Pawn pawnDamaged, bool wasAlreadyDead)
    {
        // Threshold is a percentage of the damaged pawn's max health: with t = 50 it passes at 30 of
        // 100 health; with t = 0 it passes only when health <= 0.
        float healthMultiplier = (pawnDamaged.maxHealth * (_healthTreshold)) / 100;
        // The hit does not count if the pawn was already dead before it, so a corpse hit cannot
        // add stacks.
        if(pawnDamaged.health <= healthMultiplier && pawnDamaged._pawnType != PawnType.PAWN_PLAYER && !wasAlreadyDead)
        {
            // Cancels the pending expiry, so the timer restarts below.
            CancelInvoke();
            // At the cap, a qualifying hit only restarts the timer and adds no stack.
            if(_stacksCounter < _maxStacks.Count)
            {
                _visualEffectGo = _maxStacks[_stacksCounter];
                // disable all the stacking effects
                for(int j = 0; j < _maxStacks.Count; j++)
                {
                    _maxStacks[j].SetActive(false);
                }
                // enable the current one
                _visualEffectGo.SetActive(true);
                _stacksCounter++;
                ApplyStackModifier(_stackModifier);
            }
            Invoke("DisableStacksEffect",_timeBeforeDisable);
        }
    }
    private void DisableStacksEffect()
    {
        for(int j = 0; j < _maxStacks.Count; j++)
        {
            _maxStacks[j].SetActive(false);
        }
        // Undoes every stack in one division. For example, with a modifier of 1.05 and 3 stacks,
        // it divides by 1.05^3 = 1.157625.
        RemoveStackModifier(Mathf.Pow(_stackModifier,_stacksCounter)); // remove X stacks..
        _stacksCounter = 0;
    }

    private void ApplyStackModifier(float modifier)
    {
        UpgradeManager.UpgradeDefine currentUpgrade = GameUtil.UpgradeManager.GetUpgradeDefine(_stackUpgradeType);
        currentUpgrade.modifier *= modifier;
        GameUtil.UpgradeManager.ApplyUpgradeStateToGame(true);
    }

    private void RemoveStackModifier(float modifier)
    {
        UpgradeManager.UpgradeDefine currentUpgrade = GameUtil.UpgradeManager.GetUpgradeDefine(_stackUpgradeType);
        currentUpgrade.modifier /= modifier;
        GameUtil.UpgradeManager.ApplyUpgradeStateToGame(true);
    }
    public override string GetDescriptionValue()
    {
         // Shows the stack bonus as a whole percent; a modifier of 1.05 shows "5".
         return Mathf.RoundToInt(Mathf.Abs((_stackModifier - 1.0f) * 100)).ToString();
    }
}
