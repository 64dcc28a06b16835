/*
 * Restyles whichever menu object is selected. Each new selection first restores the Text,
 * TextMeshProUGUI and Image children of the previous selection. It then saves the new children's
 * colour, size, font and text and applies the configured colour, size factor, font, upper case,
 * prefix, suffix and full image alpha. Children carrying FixedUIProperties are never touched.
 * Objects with PlayerMenuButton skip all restyling, and the earlier selection stays styled. After
 * the restyle it decides whether a selector image should mark the selection; Update starts the
 * coroutine that places the image once the text has been laid out.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChangeTextStyleMenuSelector : BaseMenuSelector
{
	public float _fontSizeModifer = 1f;

	public Color _fontColor;

	public Font _font;

	public TMP_FontAsset _TMP_Font;

	public bool _capsLock;

	public string _prefix;

	public string _suffix;

	public Image _selectorImage;

	public float _selectorImageOffset;

	private bool _canShowSelectorImage;

	private GameObject _menuObject;

	private Text[] _selectedTexts;

	private TextMeshProUGUI[] _selectedTMPs;

	private Image[] _selectedImages;

	/// <summary>
	/// These saved colour, size, font and alpha fields hold one value each, not one per child. Each
	/// loop overwrites them, so a restore gives every child the values of the last non-fixed child
	/// that was saved.
	/// </summary>
	private Color _previousColor;

	private Color _previousTMPColor;

	private float _previousAlpha;

	private int _previousFontSize;

	private float _previousTMPFontSize;

	private Font _previousFont;

	private TMP_FontAsset _previousTMPFont;

	private string _previousString;

	/// <summary>
	/// Indexed like _selectedTexts. An entry is filled only when _capsLock uppercased that child,
	/// so null entries mean there is no text to bring back.
	/// </summary>
	private string[] _previousTexts;

	private string[] _previousTMPTexts;

	public override void SelectMenuAction(GameObject menuObject)
	{
		if (!menuObject.GetComponent<PlayerMenuButton>())
		{
			if (_selectedTexts != null && _selectedTexts.Length > 0)
			{
				Text[] selectedTexts = _selectedTexts;
				foreach (Text text in selectedTexts)
				{
					if (!(text.GetComponent<FixedUIProperties>() != null))
					{
						text.color = _previousColor;
						text.fontSize = _previousFontSize;
						if (text.font != _previousFont)
						{
							text.font = _previousFont;
						}
						// TrimStart and TrimEnd with a char array remove any run of those
						// characters, not the exact prefix string. For example, prefix "> " also
						// strips a leading ">>" or a space that belonged to the label.
						text.text = text.text.TrimStart(_prefix.ToCharArray());
						text.text = text.text.TrimEnd(_suffix.ToCharArray());
						// The saved text comes back only while the uppercased one is still shown.
						string previousText = _previousTexts[System.Array.IndexOf(_selectedTexts, text)];
						if (previousText != null && text.text == previousText.ToUpperInvariant())
						{
							text.text = previousText;
						}
					}
				}
			}
			if (_selectedTMPs != null && _selectedTMPs.Length > 0)
			{
				TextMeshProUGUI[] selectedTMPs = _selectedTMPs;
				foreach (TextMeshProUGUI textMeshProUGUI in selectedTMPs)
				{
					if (!(textMeshProUGUI.GetComponent<FixedUIProperties>() != null))
					{
						textMeshProUGUI.color = _previousTMPColor;
						textMeshProUGUI.fontSize = _previousTMPFontSize;
						if (textMeshProUGUI.font != _previousTMPFont)
						{
							textMeshProUGUI.font = _previousTMPFont;
						}
						textMeshProUGUI.text = textMeshProUGUI.text.TrimStart(_prefix.ToCharArray());
						textMeshProUGUI.text = textMeshProUGUI.text.TrimEnd(_suffix.ToCharArray());
						string previousTMPText = _previousTMPTexts[System.Array.IndexOf(_selectedTMPs, textMeshProUGUI)];
						if (previousTMPText != null && textMeshProUGUI.text == previousTMPText.ToUpperInvariant())
						{
							textMeshProUGUI.text = previousTMPText;
						}
					}
				}
			}
			if (_selectedImages != null && _selectedImages.Length > 0)
			{
				Image[] selectedImages = _selectedImages;
				foreach (Image image in selectedImages)
				{
					// Only images that are still visible (alpha above 0) are restored, matching
					// the apply step, which skips fully transparent images.
					if (!(image.GetComponent<FixedUIProperties>() != null) && image.color.a > 0f)
					{
						image.color = new Color(image.color.r, image.color.g, image.color.b, _previousAlpha);
					}
				}
			}
			_selectedTexts = menuObject.GetComponentsInChildren<Text>();
			if (_selectedTexts != null && _selectedTexts.Length > 0)
			{
				_previousTexts = new string[_selectedTexts.Length];
				Text[] selectedTexts2 = _selectedTexts;
				foreach (Text text2 in selectedTexts2)
				{
					if (text2.GetComponent<FixedUIProperties>() != null)
					{
						continue;
					}
					_previousColor = text2.color;
					_previousFontSize = text2.fontSize;
					_previousFont = text2.font;
					if (_fontSizeModifer != 1f)
					{
						// The result is cast to int, which truncates: size 25 with modifier 1.1
						// gives 27.5, which becomes 27.
						text2.fontSize = (int)((float)text2.fontSize * _fontSizeModifer);
					}
					text2.color = _fontColor;
					// The text is uppercased before the prefix and suffix are added, so those
					// strings keep their own case. The restore strips them before comparing with
					// the uppercased saved text.
					if (_capsLock)
					{
						_previousTexts[System.Array.IndexOf(_selectedTexts, text2)] = text2.text;
						text2.text = text2.text.ToUpperInvariant();
					}
					if (_font != null)
					{
						text2.font = _font;
					}
					if (_prefix != string.Empty)
					{
						text2.text = _prefix + text2.text;
					}
					if (_suffix != string.Empty)
					{
						text2.text = text2.text + _suffix;
					}
				}
			}
			_selectedTMPs = menuObject.GetComponentsInChildren<TextMeshProUGUI>();
			if (_selectedTMPs != null && _selectedTMPs.Length > 0)
			{
				_previousTMPTexts = new string[_selectedTMPs.Length];
				TextMeshProUGUI[] selectedTMPs2 = _selectedTMPs;
				foreach (TextMeshProUGUI textMeshProUGUI2 in selectedTMPs2)
				{
					if (textMeshProUGUI2.GetComponent<FixedUIProperties>() != null)
					{
						continue;
					}
					_previousTMPColor = textMeshProUGUI2.color;
					_previousTMPFontSize = textMeshProUGUI2.fontSize;
					_previousTMPFont = textMeshProUGUI2.font;
					if (_fontSizeModifer != 1f)
					{
						textMeshProUGUI2.fontSize = (int)(textMeshProUGUI2.fontSize * _fontSizeModifer);
					}
					textMeshProUGUI2.color = _fontColor;
					if (_capsLock)
					{
						_previousTMPTexts[System.Array.IndexOf(_selectedTMPs, textMeshProUGUI2)] = textMeshProUGUI2.text;
						textMeshProUGUI2.text = textMeshProUGUI2.text.ToUpperInvariant();
					}
					if (_TMP_Font != null)
					{
						textMeshProUGUI2.font = _TMP_Font;
					}
					if (_prefix != string.Empty)
					{
						textMeshProUGUI2.text = _prefix + textMeshProUGUI2.text;
					}
					if (_suffix != string.Empty)
					{
						textMeshProUGUI2.text = textMeshProUGUI2.text + _suffix;
					}
				}
			}
			_selectedImages = menuObject.GetComponentsInChildren<Image>();
			if (_selectedImages != null && _selectedImages.Length > 0)
			{
				Image[] selectedImages2 = _selectedImages;
				foreach (Image image2 in selectedImages2)
				{
					if (!(image2.GetComponent<FixedUIProperties>() != null) && image2.color.a > 0f)
					{
						_previousAlpha = image2.color.a;
						image2.color = new Color(image2.color.r, image2.color.g, image2.color.b, 1f);
					}
				}
			}
		}
		_menuObject = menuObject;
		// A selector image is wanted only for a plain MenuButton that is neither a game nor a
		// player button, has TMP text, and only while the pause screen's credits are hidden. In
		// every other case the image is hidden at once.
		if ((bool)menuObject.GetComponent<MenuButton>() && !menuObject.GetComponent<GameMenuButton>() && !menuObject.GetComponent<PlayerMenuButton>() && (bool)menuObject.GetComponentInChildren<TextMeshProUGUI>() && !PauseScreen.GetInstance()._credits.activeSelf)
		{
			_canShowSelectorImage = true;
		}
		else
		{
			HideSelectorImage();
		}
		base.SelectMenuAction(menuObject);
	}

	private IEnumerator ShowSelectorImage()
	{
		// Real-time wait, so it still runs when timeScale is 0, giving TextMeshPro a moment to lay
		// out the text so its bounds are set.
		yield return new WaitForSecondsRealtime(0.01f);
		TextMeshProUGUI textComponent = _menuObject.GetComponentInChildren<TextMeshProUGUI>();
		Bounds renderedBounds = textComponent.bounds;
		if (renderedBounds.size.x != 0f && renderedBounds.size.y != 0f)
		{
			// The image is moved down and left of the object's position by the text extents plus
			// the offset, scaled by 1/100. For example, extents (50, 10) with offset 5 give a
			// shift of (0.55, 0.15, 0).
			Vector3 boundsPosition = new Vector3(renderedBounds.extents.x + _selectorImageOffset, renderedBounds.extents.y + _selectorImageOffset, 0f) / 100f;
			_selectorImage.gameObject.transform.position = _menuObject.transform.position - boundsPosition;
			_selectorImage.gameObject.SetActive(true);
		}
		else
		{
			Invoke("ShowSelectorImage", 0.01f);
		}
	}

	protected override void Update()
	{
		base.Update();
		// The request flag is cleared as soon as the coroutine starts, so each request from
		// SelectMenuAction or UpdateHighlightSelectorImage positions the image once.
		if (_canShowSelectorImage)
		{
			StartCoroutine(ShowSelectorImage());
			_canShowSelectorImage = false;
		}
	}

	public void HideSelectorImage()
	{
		_selectorImage.gameObject.SetActive(false);
	}

	public void UpdateHighlightSelectorImage()
	{
		_canShowSelectorImage = true;
	}
}
