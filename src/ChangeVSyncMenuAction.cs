/*
 * Toggles a VSync choice shown as localized Enabled or Disabled. Start reads the initial state
 * from QualitySettings.vSyncCount; the value is only stored and exposed through isEnabled, and
 * both cycle directions flip the same flag.
 */
using TMPro;
using UnityEngine;

public class ChangeVSyncMenuAction : BaseMenuAction
{
	private TextMeshProUGUI _uiText;

	private bool _enabled;

	public bool isEnabled
	{
		get
		{
			return _enabled;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		_uiText = GetComponentInChildren<TextMeshProUGUI>();
	}

	protected override void Start()
	{
		base.Start();
		// Any vSyncCount above 0, whether every frame or every second frame, counts as enabled.
		_enabled = QualitySettings.vSyncCount > 0;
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
		if (!(_uiText == null))
		{
			_uiText.text = ((!_enabled) ? GameUtil.LocalizeText("Menu.Disabled") : GameUtil.LocalizeText("Menu.Enabled"));
		}
	}
}
