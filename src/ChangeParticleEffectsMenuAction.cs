/*
 * Toggles the particle effects option from a menu entry. Start reads the saved
 * enableParticleEffects value, and Activate and both cycle directions flip a local flag and show
 * Menu.Enabled or Menu.Disabled. The flag is only exposed through isEnabled; this class does not
 * write it back to the save options.
 */
using UnityEngine;

public class ChangeParticleEffectsMenuAction : BaseMenuAction
{
    private TMPro.TMP_Text _uiText;
    private bool _enabled;

    public bool isEnabled
    {
        get { return _enabled; }
    }

    protected override void Awake()
    {
        base.Awake();
        _uiText = GetComponentInChildren<TMPro.TMP_Text>();
    }

    protected override void Start()
    {
        base.Start();

        _enabled = SaveManager.GetInstance().saveOptions.enableParticleEffects;

        UpdateText();
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so on the first enable the label shows the unset flag until
        // Start loads the saved value.
        UpdateText();
    }

    public override void Activate()
    {
        CycleRight();
    }

    public override void CycleRight()
    {
        _enabled = !_enabled;

        UpdateText();
        base.CycleRight();
    }

    public override void CycleLeft()
    {
        _enabled = !_enabled;

        UpdateText();
        base.CycleLeft();
    }

    private void UpdateText()
    {
        if (_uiText != null)
        {
            _uiText.text = _enabled ? GameUtil.LocalizeText("Menu.Enabled") : GameUtil.LocalizeText("Menu.Disabled");
        }
    }
}
