/*
 * An on/off menu option for one flag in the current save game, showing localized Enabled or
 * Disabled text. Activate and both cycle directions all toggle the value. Each toggle writes the
 * flag at once with the second argument false.
 */
using UnityEngine;
using TMPro;

public class ChangeHookLineTutorialMenuAction : BaseMenuAction
{
	public GameFlag _hookLineTutorialFlag;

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
		_enabled = SaveManager.GetInstance().currentSaveGame.HasFlag(_hookLineTutorialFlag, false) ? true : false;
		UpdateText();
	}

	private void OnEnable()
	{
		// The flag is reread on each enable so the display follows changes made elsewhere, and
		// UpdateFlag then writes that same state back.
		_enabled = SaveManager.GetInstance().currentSaveGame.HasFlag(_hookLineTutorialFlag, false) ? true : false;
		UpdateText();
		UpdateFlag();
	}

	public override void Activate()
	{
		CycleRight();
	}

	public override void CycleRight()
	{
		_enabled = !_enabled;
		UpdateFlag();
		UpdateText();
		base.CycleRight();
	}

	public override void CycleLeft()
	{
		_enabled = !_enabled;
		UpdateFlag();
		UpdateText();
		base.CycleLeft();
	}

	private void UpdateText()
	{
		// _uiText comes from GetComponentInChildren in Awake, so it can be null.
		if (_uiText != null)
		{
			_uiText.text = _enabled ? GameUtil.LocalizeText("Menu.Enabled") : GameUtil.LocalizeText("Menu.Disabled");
		}
	}

	private void UpdateFlag()
	{
		if (_enabled)
		{
			SaveManager.GetInstance().currentSaveGame.AddFlag(_hookLineTutorialFlag, false);
		}
		else
		{
			SaveManager.GetInstance().currentSaveGame.RemoveFlag(_hookLineTutorialFlag, false);
		}
	}
}
