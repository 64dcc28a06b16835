/*
 * Shows one buff's icon. `RegisterBuff` sets the front and back sprites and subscribes to the
 * buff's value changes. While the value stays positive, the front sprite is clipped to the buff's
 * progress. When it reaches zero or below, `_enableWhenDone` is switched on and the UI
 * unsubscribes.
 */
using UnityEngine;

public class UIBuff : MonoBehaviour
{
    public tk2dClippedSprite _frontSprite;
    public tk2dSprite _backSprite;
    public UIWatchable _watchableBuff;
    public GameObject _enableWhenDone;


    BaseBuff _buff;

    public void RegisterBuff(BaseBuff buff)
    {
        _buff = buff;
        _frontSprite.spriteId = buff._spriteId;
        _backSprite.spriteId = buff._offSpriteId;
        _buff.ValueChanged += UpdateUI;
    }

    void UpdateUI(float valueChange, float newValue)
    {
        if (newValue > 0)
        {
            // Clips the front sprite vertically: progress 0.4 keeps the lower 40% of its height
            // visible and shows the back sprite above.
            _frontSprite.clipTopRight = new Vector2(1, _buff.GetProgress());
        }
        else
        {
            if (_enableWhenDone != null)
            {
                _enableWhenDone.SetActive(true);
            }
            // Unsubscribes after the first non-positive value, so later changes no longer update
            // this icon.
            _buff.ValueChanged -= UpdateUI;
        }
    }
}
