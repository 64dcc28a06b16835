/*
 * Shows the healing item count as current / max and feeds the healing manager's events into the
 * base class's flash. The max event's argument is passed as the change amount, so a positive value
 * flashes the gain color.
 */
using UnityEngine;
using TMPro;

public class HealItemUI : ChangingUIValue
{
    protected override void RegisterListeners()
    {
        GameUtil.HealingManager.ValueChanged += HealItemChanged;
        GameUtil.HealingManager.MaxValueChanged += ValueChanged;
    }

    protected override void UnregisterListeners()
    {
        GameUtil.HealingManager.ValueChanged -= HealItemChanged;
        GameUtil.HealingManager.MaxValueChanged -= ValueChanged;
    }

    void HealItemChanged(float change, float newValue)
    {
        ValueChanged(change);
    }

    protected override void UpdateText()
    {
        _text.text = GameUtil.HealingManager.nbHealItem.ToString() + " / " + GameUtil.HealingManager.maxHealItem.ToString();
    }
}
