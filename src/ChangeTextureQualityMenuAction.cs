/*
 * Toggles a half-size-texture choice and shows it as a localized High or Low label. Start takes
 * the initial state from QualitySettings.masterTextureLimit. The class only records the choice and
 * exposes it through useHalfSizeTexture; both cycle directions flip the same flag.
 */
using TMPro;
using UnityEngine;

public class ChangeTextureQualityMenuAction : BaseMenuAction
{
	private TextMeshProUGUI _uiText;

	private bool _halfSizeTexture;

	public bool useHalfSizeTexture
	{
		get
		{
			return _halfSizeTexture;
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
		// Any texture limit above 0 counts as Low; 0 means full-size textures and shows High.
		_halfSizeTexture = QualitySettings.masterTextureLimit > 0;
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
		_halfSizeTexture = !_halfSizeTexture;
		UpdateText();
		base.CycleRight();
	}

	public override void CycleLeft()
	{
		_halfSizeTexture = !_halfSizeTexture;
		UpdateText();
		base.CycleLeft();
	}

	private void UpdateText()
	{
		if (!(_uiText == null))
		{
			_uiText.text = ((!_halfSizeTexture) ? GameUtil.LocalizeText("Menu.High") : GameUtil.LocalizeText("Menu.Low"));
		}
	}
}
