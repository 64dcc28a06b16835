/*
 * Holds a temporary game flag for as long as this component is enabled, adding it in OnEnable and
 * removing it in OnDisable. With _reapplyOnLevelChanged set, it also adds the flag again each time
 * LevelLoader reports a level ready, as long as the object is active.
 */
using UnityEngine;

public class TempFlagWhenEnabled : MonoBehaviour
{
    public GameFlag _flag;
    /// <summary>
    /// Read on both enable and disable to decide the subscription. It must not change while the
    /// component is enabled, or the handler would be left attached or never removed.
    /// </summary>
    public bool _reapplyOnLevelChanged;

    public void OnEnable()
    {
        GameUtil.AddTempFlag(_flag);
        if (_reapplyOnLevelChanged)
        {
            LevelLoader.GetInstance().LevelReady += AddFlag;
        }
    }

    public void OnDisable()
    {
        GameUtil.RemoveTempFlag(_flag);
        if (_reapplyOnLevelChanged)
        {
            LevelLoader.GetInstance().LevelReady -= AddFlag;
        }
    }

    private void AddFlag()
    {
        if (base.gameObject.activeInHierarchy)
        {
            GameUtil.AddTempFlag(_flag);
        }
    }
}
