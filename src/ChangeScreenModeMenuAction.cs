/*
 * Toggles between fullscreen and windowed from a menu entry. The flag is read from
 * Screen.fullScreen on every enable and on Start, and Activate and both cycle directions flip it
 * and show Menu.FullScreen or Menu.Windowed. The class itself never changes Screen.fullScreen; the
 * choice is exposed only through isFullScreen.
 */
using UnityEngine;

public class ChangeScreenModeMenuAction : BaseMenuAction
{
    private TMPro.TextMeshProUGUI _uiText;
    private bool _isFullscreen;

    public bool isFullScreen
    {
        get { return _isFullscreen; }
    }

    protected override void Awake()
    {
        base.Awake();

        _uiText = GetComponentInChildren<TMPro.TextMeshProUGUI>();
    }

    protected override void Start()
    {
        base.Start();

        _isFullscreen = Screen.fullScreen;

        UpdateText();
    }

    private void OnEnable()
    {
        // Re-reading on enable discards any toggle that was not applied before the menu was
        // hidden.
        _isFullscreen = Screen.fullScreen;
        UpdateText();
    }

    public override void Activate()
    {
        CycleRight();
    }

    public override void CycleRight()
    {
        _isFullscreen = !_isFullscreen;

        UpdateText();
        base.CycleRight();
    }

    public override void CycleLeft()
    {
        _isFullscreen = !_isFullscreen;

        UpdateText();
        base.CycleLeft();
    }

    private void UpdateText()
    {
        if (_uiText != null)
        {
            _uiText.text = _isFullscreen ? GameUtil.LocalizeText("Menu.FullScreen") : GameUtil.LocalizeText("Menu.Windowed");
        }
    }
}
