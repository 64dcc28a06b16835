/*
 * Cycles the saved player marker setting through OFF, BOSS_ONLY and ALWAYS_ON, wrapping at both
 * ends. The change is made directly on SaveManager's shared saveOptions, and the label shows the
 * matching localized name. Activate steps the same way as CycleRight, and OnEnable and Start both
 * refresh the text from the saved value.
 */
using UnityEngine;

public class ChangePlayerMarkerMenuAction : BaseMenuAction
{
    public GameFlag _bossOnlyFlag;
    public GameFlag _alwaysOnFlag;
    
    private TMPro.TextMeshProUGUI _uiText;

    protected override void Awake()
    {
        base.Awake();

        _uiText = GetComponentInChildren<TMPro.TextMeshProUGUI>();
    }

    protected override void Start()
    {
        base.Start();

        UpdateText();
    }

    private void OnEnable()
    {
        UpdateText();
    }

    public override void Activate()
    {
        CycleRight();
    }

    public override void CycleRight()
    {
        SaveOptions saveOptions = SaveManager.GetInstance().saveOptions;
        // Stepping past ALWAYS_ON wraps to OFF, e.g. ALWAYS_ON + 1 becomes OFF; this relies on the
        // enum running in order from OFF to ALWAYS_ON.
        saveOptions.markerState += 1;
        if (saveOptions.markerState > MarkerState.ALWAYS_ON)
        {
            saveOptions.markerState = MarkerState.OFF;
        }

        UpdateText();
        base.CycleRight();
    }

    public override void CycleLeft()
    {
        SaveOptions saveOptions = SaveManager.GetInstance().saveOptions;
        saveOptions.markerState -= 1;
        // Stepping below OFF wraps to ALWAYS_ON.
        if (saveOptions.markerState < MarkerState.OFF)
        {
            saveOptions.markerState = MarkerState.ALWAYS_ON;
        }

        UpdateText();
        base.CycleLeft();
    }

    private void UpdateText()
    {
        if (_uiText != null)
        {
            // Any other enum value leaves the text unchanged.
            switch (SaveManager.GetInstance().saveOptions.markerState)
            {
                case MarkerState.OFF:
                    _uiText.text = GameUtil.LocalizeText("Menu.Off");
                    break;
                case MarkerState.BOSS_ONLY:
                    _uiText.text = GameUtil.LocalizeText("Menu.Gameplay.PlayerMarker.BossOnly");
                    break;
                case MarkerState.ALWAYS_ON:
                    _uiText.text = GameUtil.LocalizeText("Menu.Gameplay.PlayerMarker.AlwaysOn");
                    break;
            }
        }
    }
}
