/*
 * After the base submit handling, calls OnSelect with the same event data so the field becomes
 * selected again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SwitchInputField : MenuInputField
{ 
    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        OnSelect(eventData);
    }
}
