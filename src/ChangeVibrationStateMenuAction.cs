/*
 * Toggles controller vibration and writes each change straight into saveOptions.vibrationEnabled.
 * The label reads a localized Enabled or Disabled. Both cycle directions flip the same flag, and
 * Activate steps right.
 */
using TMPro;
using UnityEngine;

public class ChangeVibrationStateMenuAction : BaseMenuAction
{
	private TextMeshProUGUI _uiText;

	private bool _enabled;

	protected override void Awake()
	{
		base.Awake();
		_uiText = GetComponentInChildren<TextMeshProUGUI>();
	}

	protected override void Start()
	{
		base.Start();
		_enabled = SaveManager.GetInstance().saveOptions.vibrationEnabled;
		UpdateText();
	}

	private void OnEnable()
	{
		// Re-reads the saved option on each enable so the label follows changes made elsewhere
		// while this menu was hidden.
		_enabled = SaveManager.GetInstance().saveOptions.vibrationEnabled;
		UpdateText();
	}

	public override void Activate()
	{
		CycleRight();
	}

	public override void CycleRight()
	{
		_enabled = !_enabled;
		SaveManager.GetInstance().saveOptions.vibrationEnabled = _enabled;
		UpdateText();
		base.CycleRight();
	}

	public override void CycleLeft()
	{
		_enabled = !_enabled;
		SaveManager.GetInstance().saveOptions.vibrationEnabled = _enabled;
		UpdateText();
		base.CycleLeft();
	}

	private void UpdateText()
	{
		if (!(_uiText == null))
		{
			_uiText.text = ((!_enabled) ? GameUtil.LocalizeText("Menu.Disabled") : GameUtil.LocalizeText("Menu.Enabled"));
		}
	}
}
