/*
 * Switches between two optional objects depending on whether the healing manager holds fewer heal
 * items than its maximum. It refreshes on enable and on every ValueChanged event.
 */
using UnityEngine;

public class EnableIfEmptyHealItem : MonoBehaviour
{
    public GameObject _enableIfEmpty;
    public GameObject _enableIfFull;

    void OnEnable()
    {
        GameUtil.HealingManager.ValueChanged += UpdateState;
        // Both arguments are ignored, because UpdateState reads the counts straight from the
        // manager.
        UpdateState(0, 0);
    }
    void OnDisable()
    {
        GameUtil.HealingManager.ValueChanged -= UpdateState;
    }

    void UpdateState(float healItemChange, float newNbHealItem)
    {
        bool isEmpty = GameUtil.HealingManager.nbHealItem < GameUtil.HealingManager.maxHealItem;
        if(_enableIfEmpty)
            _enableIfEmpty.SetActive(isEmpty);
        
        if(_enableIfFull)
            _enableIfFull.SetActive(!isEmpty);
    }
}
