/*
 * Picks a screen resolution from Screen.resolutions for a menu entry and shows it as
 * "WIDTHxHEIGHT". OnEnable matches the current window size against the list, falling back to
 * Screen.currentResolution. The cycle methods move to the next or previous entry with a different
 * size, skipping entries that differ only in refresh rate, and stop at the ends instead of
 * wrapping. The choice is exposed through the resolution property; this class never applies it to
 * the screen.
 */
using UnityEngine;

public class ChangeResolutionMenuAction : BaseMenuAction
{
    private TMPro.TextMeshProUGUI _uiText;
    private Resolution _usedResolution;

    public Resolution resolution
    {
        get { return _usedResolution; }
    }

    protected override void Awake()
    {
        base.Awake();
        
        _uiText = GetComponentInChildren<TMPro.TextMeshProUGUI>();
    }

    protected override void Start() 
    {
        base.Start();
        // Start runs after the first OnEnable, so _usedResolution is already set when the text is
        // built.
        _uiText.text = GetResolutionString();
    }

    private void OnEnable()
    {
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            if (Screen.resolutions[i].width == Screen.width && Screen.resolutions[i].height == Screen.height)
            {
                _usedResolution = Screen.resolutions[i];
                return;
            }
        }

        _usedResolution = Screen.currentResolution;
    }

    public override void Activate()
    {
        CycleRight();
    }

    public override void CycleRight()
    {
        // The bound stops before the last index, so when the current size is the last entry
        // nothing changes.
        for (int i = 0; i < Screen.resolutions.Length - 1; i++)
        {
            if (Screen.resolutions[i].width == _usedResolution.width && Screen.resolutions[i].height == _usedResolution.height)
            {
                int next = i + 1;
                // Skips duplicate sizes, e.g. for [1280x720@60, 1280x720@144, 1920x1080@60] with
                // the current size 1280x720, i = 0, next moves past index 1 to 2, and 1920x1080 is
                // chosen.
                while (next < Screen.resolutions.Length && Screen.resolutions[next].width == _usedResolution.width && Screen.resolutions[next].height == _usedResolution.height)
                    next++;
                if (next == Screen.resolutions.Length)
                    break;
                _usedResolution = Screen.resolutions[next];
                _uiText.text = GetResolutionString();
                base.CycleRight();
                break;
            }
        }
    }

    public override void CycleLeft()
    {
        // Index 0 is never checked, so when the current size is the first entry nothing changes; a
        // size that is not in the list also changes nothing in either direction.
        for (int i = Screen.resolutions.Length - 1; i > 0; i--)
        {
            if (Screen.resolutions[i].width == _usedResolution.width && Screen.resolutions[i].height == _usedResolution.height)
            {
                int prev = i - 1;
                while (prev >= 0 && Screen.resolutions[prev].width == _usedResolution.width && Screen.resolutions[prev].height == _usedResolution.height)
                    prev--;
                if (prev < 0)
                    break;
                _usedResolution = Screen.resolutions[prev];
                _uiText.text = GetResolutionString();
                base.CycleLeft();
                break;
            }
        }
    }

    private string GetResolutionString()
    {
        return _usedResolution.width.ToString() + "x" + _usedResolution.height.ToString();
    }
}
