using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Backs out of a menu. The menu widgets (MenuButton, MenuToggle, MenuSlider, MenuInputField) and
/// the skill tree nodes look for the nearest BackEventHandler among their parents when a cancel
/// reaches them and call Cancel.
///
/// Cancel first keeps the video options chosen in the entries under this menu: their values are
/// written to the save options, which then apply them. Then it runs the BaseMenuAction components on
/// this handler's own object, in component order, as a submitted entry runs its own (so backing out
/// is built from the same actions, e.g. DisableObjectMenuAction on this menu and
/// EnableObjectMenuAction on the one before it), and plays _backSound.
/// </summary>
public class BackEventHandler : MonoBehaviour
{
	public string _backSound = "BackSound";

	public void Cancel(BaseEventData eventData)
	{
		// Read before the actions run, since they may hide this menu and its entries.
		ApplyVideoOptions();

		BaseMenuAction[] menuActions = GetComponents<BaseMenuAction>();
		foreach (BaseMenuAction b in menuActions)
		{
			b.Activate();
		}

		if (_backSound != string.Empty)
		{
			PauseScreen pauseScreen = PauseScreen.GetInstance();
			if (pauseScreen != null)
			{
				AudioManager[] audioManagers = pauseScreen.GetComponentsInChildren<AudioManager>(true);
				if (audioManagers.Length > 0)
				{
					audioManagers[0].PlaySound(_backSound);
				}
			}
		}
	}

	/// <summary>
	/// The resolution, screen mode, vsync, texture quality and particle entries only hold their
	/// choice; leaving their menu is what keeps it. Only entries shown under this menu count, and
	/// the resolution is set on the screen only when a resolution entry is among them.
	/// </summary>
	private void ApplyVideoOptions()
	{
		ChangeResolutionMenuAction[] resolutions = GetComponentsInChildren<ChangeResolutionMenuAction>();
		ChangeScreenModeMenuAction[] screenModes = GetComponentsInChildren<ChangeScreenModeMenuAction>();
		ChangeVSyncMenuAction[] vsyncs = GetComponentsInChildren<ChangeVSyncMenuAction>();
		ChangeTextureQualityMenuAction[] textureQualities = GetComponentsInChildren<ChangeTextureQualityMenuAction>();
		ChangeParticleEffectsMenuAction[] particleEffects = GetComponentsInChildren<ChangeParticleEffectsMenuAction>();

		if (resolutions.Length == 0 && screenModes.Length == 0 && vsyncs.Length == 0 && textureQualities.Length == 0 && particleEffects.Length == 0)
		{
			return;
		}

		SaveOptions saveOptions = SaveManager.GetInstance().saveOptions;
		foreach (ChangeResolutionMenuAction r in resolutions)
		{
			saveOptions.screenWidth = r.resolution.width;
			saveOptions.screenHeight = r.resolution.height;
			saveOptions.refreshRate = r.resolution.refreshRate;
		}
		foreach (ChangeScreenModeMenuAction s in screenModes)
		{
			saveOptions.fullScreenEnabled = s.isFullScreen;
		}
		foreach (ChangeVSyncMenuAction v in vsyncs)
		{
			saveOptions.vsyncEnabled = v.isEnabled;
		}
		foreach (ChangeTextureQualityMenuAction t in textureQualities)
		{
			saveOptions.useHalfSizeTexture = t.useHalfSizeTexture;
		}
		foreach (ChangeParticleEffectsMenuAction p in particleEffects)
		{
			saveOptions.enableParticleEffects = p.isEnabled;
		}

		// Screen mode is applied together with the resolution, as SaveOptions sets both at once.
		saveOptions.ApplyVideoSettings(resolutions.Length > 0 || screenModes.Length > 0);
	}
}
