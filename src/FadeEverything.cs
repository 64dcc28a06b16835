/*
 * Fades the colors of supported sprite, mesh, text and UI image components found under the target
 * objects, from a start color to an end color chosen by the fade type. OnEnable fetches the
 * components and records two parallel color lists, initial and final, one entry per component in a
 * fixed order of component kinds. UpdateColors walks the same kinds in the same order, so a single
 * running index pairs each component with its two colors. LateUpdate advances a timer, waits out a
 * delay, lerps over the fade time, and then calls EndSequence once. OnDisable can snap every
 * component to the initial or final color.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class FadeEverything : SequentiableBehaviour
{
	/// <summary>
	/// Seconds the fade lasts after the delay; it is also the lerp divisor, so zero gives infinity,
	/// which Color.Lerp clamps to 1 and the fade jumps to its end.
	/// </summary>
	public float _fadeTime;

	public float _timeBeforeFade;

	public FadeEverything.FadeType _fadeType;

	/// <summary>
	/// Lets serialized data stored under the name _onlyConstrolAlpha load into this field; when
	/// true, RestrictColorChange keeps each component's current RGB and changes only alpha.
	/// </summary>
	[FormerlySerializedAs("_onlyConstrolAlpha")]
	public bool _onlyControlAlpha;

	/// <summary>
	/// Target alpha, read only by FADE_TO_ALPHA_VALUE.
	/// </summary>
	public float _optionalValue;

	/// <summary>
	/// Passed to GetComponentsInChildren, so components on inactive children are collected too.
	/// </summary>
	public bool _includeInactiveObjects;

	public bool _restoreOnDisable;

	public bool _selfDisableWhenDone;

	/// <summary>
	/// Roots searched with their children; null entries are skipped.
	/// </summary>
	public List<GameObject> _targets = new List<GameObject>();

	/// <summary>
	/// Serialized with the component lists below, so a stored fetch is reused; while true, OnEnable
	/// does not search the hierarchy again.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	private bool _areGraphicComponentsFetched;

	[SerializeField]
	[HideInInspector]
	private List<tk2dBaseSprite> _tk2dBaseSprites = new List<tk2dBaseSprite>();

	[SerializeField]
	[HideInInspector]
	private List<SpriteRenderer> _spriteRenderers = new List<SpriteRenderer>();

	[SerializeField]
	[HideInInspector]
	private List<MeshFilter> _meshFilters = new List<MeshFilter>();

	[SerializeField]
	[HideInInspector]
	private List<TextMesh> _textMeshes = new List<TextMesh>();

	[SerializeField]
	[HideInInspector]
	private List<TMPro.TextMeshPro> _textMeshesPro = new List<TMPro.TextMeshPro>();

	[SerializeField]
	[HideInInspector]
	private List<TMPro.TextMeshProUGUI> _textMeshesProUGUI = new List<TMPro.TextMeshProUGUI>();

	[SerializeField]
	[HideInInspector]
	private List<Text> _texts = new List<Text>();

	[SerializeField]
	[HideInInspector]
	private List<Image> _images = new List<Image>();

	/// <summary>
	/// Seconds since enable, counting the delay.
	/// </summary>
	private float _fadeTimer;

	/// <summary>
	/// Parallel to _finalColors: entry n belongs to the nth component in the kind order tk2d,
	/// SpriteRenderer, MeshFilter, TextMesh, TMP, TMP UGUI, Text, Image.
	/// </summary>
	private List<Color> _initialColors = new List<Color>();

	private List<Color> _finalColors = new List<Color>();

	/// <summary>
	/// Keeps EndSequence to one call per enable.
	/// </summary>
	private bool _endMessageSent;

	public bool AreGraphicComponentsFetched
	{
		get
		{
			return this._areGraphicComponentsFetched;
		}
		set
		{
			this._areGraphicComponentsFetched = value;
		}
	}

	private void OnEnable()
	{
		this._fadeTimer = 0f;
		this._endMessageSent = false;
		// The three types that reset re-record colors on every enable; the others append and later
		// trim, keeping the colors recorded on the first enable.
		if (this.ShouldResetBaseColors())
		{
			this._initialColors.Clear();
			this._finalColors.Clear();
		}
		// Must run before the loops below, which read the fetched lists; it does nothing when
		// already fetched.
		this.FetchAllGraphicComponents(false);
		// These loops must keep the same kind order as UpdateColors, since both index the color
		// lists with one shared counter.
		for (int i = 0; i < this._tk2dBaseSprites.Count; i++)
		{
			tk2dBaseSprite tk2dBaseSprite = this._tk2dBaseSprites[i];
			Color finalColor = tk2dBaseSprite.color;
			// Both entries copy the current RGB and differ only in the alpha chosen by the fade
			// type.
			finalColor.a = this.GetFinalAlpha(finalColor);
			this._finalColors.Add(finalColor);
			Color initialColor = tk2dBaseSprite.color;
			initialColor.a = this.GetInitialAlpha(initialColor);
			this._initialColors.Add(initialColor);
		}
		for (int j = 0; j < this._spriteRenderers.Count; j++)
		{
			SpriteRenderer spriteRenderer = this._spriteRenderers[j];
			Color finalColor = spriteRenderer.color;
			finalColor.a = this.GetFinalAlpha(finalColor);
			this._finalColors.Add(finalColor);
			Color initialColor = spriteRenderer.color;
			initialColor.a = this.GetInitialAlpha(initialColor);
			this._initialColors.Add(initialColor);
		}
		for (int k = 0; k < this._meshFilters.Count; k++)
		{
			// Only the first vertex color stands for the whole mesh; meshes without colors were
			// dropped during the fetch.
			Color finalColor = this._meshFilters[k].mesh.colors[0];
			finalColor.a = this.GetFinalAlpha(finalColor);
			this._finalColors.Add(finalColor);
			Color initialColor = this._meshFilters[k].mesh.colors[0];
			initialColor.a = this.GetInitialAlpha(initialColor);
			this._initialColors.Add(initialColor);
		}
		for (int l = 0; l < this._textMeshes.Count; l++)
		{
			TextMesh textMesh = this._textMeshes[l];
			Color finalColor = textMesh.color;
			finalColor.a = this.GetFinalAlpha(finalColor);
			this._finalColors.Add(finalColor);
			Color initialColor = textMesh.color;
			initialColor.a = this.GetInitialAlpha(initialColor);
			this._initialColors.Add(initialColor);
		}
		for (int m = 0; m < this._textMeshesPro.Count; m++)
		{
			TMPro.TextMeshPro textMeshPro = this._textMeshesPro[m];
			Color finalColor = textMeshPro.color;
			finalColor.a = this.GetFinalAlpha(finalColor);
			this._finalColors.Add(finalColor);
			Color initialColor = textMeshPro.color;
			initialColor.a = this.GetInitialAlpha(initialColor);
			this._initialColors.Add(initialColor);
		}
		for (int n = 0; n < this._textMeshesProUGUI.Count; n++)
		{
			TMPro.TextMeshProUGUI textMeshProUGUI = this._textMeshesProUGUI[n];
			Color finalColor = textMeshProUGUI.color;
			finalColor.a = this.GetFinalAlpha(finalColor);
			this._finalColors.Add(finalColor);
			Color initialColor = textMeshProUGUI.color;
			initialColor.a = this.GetInitialAlpha(initialColor);
			this._initialColors.Add(initialColor);
		}
		for (int textIndex = 0; textIndex < this._texts.Count; textIndex++)
		{
			Text text = this._texts[textIndex];
			// UI text and images read the CanvasRenderer color, not the Graphic's own color
			// property.
			Color finalColor = text.canvasRenderer.GetColor();
			finalColor.a = this.GetFinalAlpha(finalColor);
			this._finalColors.Add(finalColor);
			Color initialColor = text.canvasRenderer.GetColor();
			initialColor.a = this.GetInitialAlpha(initialColor);
			this._initialColors.Add(initialColor);
		}
		for (int imageIndex = 0; imageIndex < this._images.Count; imageIndex++)
		{
			Image image = this._images[imageIndex];
			Color finalColor = image.canvasRenderer.GetColor();
			finalColor.a = this.GetFinalAlpha(finalColor);
			this._finalColors.Add(finalColor);
			Color initialColor = image.canvasRenderer.GetColor();
			initialColor.a = this.GetInitialAlpha(initialColor);
			this._initialColors.Add(initialColor);
		}
		if (!this.ShouldResetBaseColors())
		{
			// Example: FADE_OUT with two sprites at alpha 1 records [1,1]; after fading to 0 and
			// re-enabling, [0,0] is appended and removed here, so the fade again starts from 1.
			int componentCount = this._tk2dBaseSprites.Count + this._spriteRenderers.Count + this._meshFilters.Count + this._textMeshes.Count + this._textMeshesPro.Count + this._textMeshesProUGUI.Count + this._texts.Count + this._images.Count;
			if (this._initialColors.Count > componentCount)
			{
				this._initialColors.RemoveRange(componentCount, this._initialColors.Count - componentCount);
			}
			if (this._finalColors.Count > componentCount)
			{
				this._finalColors.RemoveRange(componentCount, this._finalColors.Count - componentCount);
			}
		}
		// Applies the start colors at once, so the first frame shows the beginning of the fade
		// rather than the current colors.
		this.UpdateColors(0f);
	}

	private bool ShouldResetBaseColors()
	{
		return this._fadeType == FadeEverything.FadeType.FADE_IN_ZERO_TO_ONE || this._fadeType == FadeEverything.FadeType.FADE_OUT_ONE_TO_ZERO || this._fadeType == FadeEverything.FadeType.FADE_TO_ALPHA_VALUE;
	}

	/// <summary>
	/// Overlapping targets add the same component more than once, each with its own color entry.
	/// </summary>
	public void FetchAllGraphicComponents(bool forceFetching)
	{
		if (!this._areGraphicComponentsFetched || forceFetching)
		{
			this.ClearGraphicComponents();
			for (int i = 0; i < this._targets.Count; i++)
			{
				GameObject gameObject = this._targets[i];
				if (gameObject != null)
				{
					this._tk2dBaseSprites.AddRange(gameObject.GetComponentsInChildren<tk2dBaseSprite>(this._includeInactiveObjects));
					this._spriteRenderers.AddRange(gameObject.GetComponentsInChildren<SpriteRenderer>(this._includeInactiveObjects));
					this._meshFilters.AddRange(gameObject.GetComponentsInChildren<MeshFilter>(this._includeInactiveObjects));
					this._textMeshes.AddRange(gameObject.GetComponentsInChildren<TextMesh>(this._includeInactiveObjects));
					this._textMeshesPro.AddRange(gameObject.GetComponentsInChildren<TMPro.TextMeshPro>(this._includeInactiveObjects));
					this._textMeshesProUGUI.AddRange(gameObject.GetComponentsInChildren<TMPro.TextMeshProUGUI>(this._includeInactiveObjects));
					this._texts.AddRange(gameObject.GetComponentsInChildren<Text>(this._includeInactiveObjects));
					this._images.AddRange(gameObject.GetComponentsInChildren<Image>(this._includeInactiveObjects));
				}
			}
			// Drops mesh filters on objects that also hold a tk2d sprite or TMP text or sub-mesh,
			// and meshes with no vertex colors, so OnEnable's colors[0] read has an entry.
			this._meshFilters.RemoveAll((MeshFilter p) => p.GetComponent<tk2dBaseSprite>() != null || p.GetComponent<TMPro.TMP_Text>() != null || p.GetComponent<TMPro.TMP_SubMesh>() != null || p.GetComponent<TMPro.TMP_SubMeshUI>() != null || p.mesh.colors.Length == 0);
		}
	}

	/// <summary>
	/// Empties only the component lists; OnEnable rebuilds the color lists.
	/// </summary>
	public void ClearGraphicComponents()
	{
		this._tk2dBaseSprites.Clear();
		this._spriteRenderers.Clear();
		this._meshFilters.Clear();
		this._textMeshes.Clear();
		this._textMeshesPro.Clear();
		this._textMeshesProUGUI.Clear();
		this._texts.Clear();
		this._images.Clear();
	}

	/// <summary>
	/// FADE_IN and FADE_IN_ZERO_TO_ONE start at 0, FADE_OUT_ONE_TO_ZERO at 1, and every other type
	/// at the current alpha.
	/// </summary>
	private float GetInitialAlpha(Color baseColor)
	{
		FadeEverything.FadeType fadeType = this._fadeType;
		if (fadeType == FadeEverything.FadeType.FADE_IN || fadeType == FadeEverything.FadeType.FADE_IN_ZERO_TO_ONE)
		{
			return 0f;
		}
		if (fadeType != FadeEverything.FadeType.FADE_OUT_ONE_TO_ZERO)
		{
			return baseColor.a;
		}
		return 1f;
	}

	/// <summary>
	/// FADE_IN falls to the default and ends at the recorded alpha: a sprite at 0.8 goes 0 to 0.8,
	/// while FADE_IN_ZERO_TO_ONE takes it 0 to 1.
	/// </summary>
	private float GetFinalAlpha(Color baseColor)
	{
		switch (this._fadeType)
		{
		case FadeEverything.FadeType.FADE_OUT:
		case FadeEverything.FadeType.FADE_OUT_ONE_TO_ZERO:
			return 0f;
		case FadeEverything.FadeType.FADE_IN_ALPHA_ONE:
		case FadeEverything.FadeType.FADE_IN_ZERO_TO_ONE:
			return 1f;
		case FadeEverything.FadeType.FADE_TO_ALPHA_VALUE:
			return this._optionalValue;
		default:
			return baseColor.a;
		}
	}

	private void Start()
	{
		this.UpdateColors(0f);
	}

	protected virtual void LateUpdate()
	{
		if (!this._endMessageSent)
		{
			// Example: delay 1 and fade 2 give lerp 0.5 at timer 2; a frame ending at 3.02 gives
			// 1.01, which Color.Lerp clamps, and the next frame ends the sequence.
			if (this._fadeTimer < this._timeBeforeFade + this._fadeTime)
			{
				this._fadeTimer += Time.deltaTime;
				if (this._fadeTimer > this._timeBeforeFade)
				{
					float lerpValue = (this._fadeTimer <= this._timeBeforeFade) ? 0f : ((this._fadeTimer - this._timeBeforeFade) / this._fadeTime);
					this.UpdateColors(lerpValue);
				}
			}
			else
			{
				this.EndSequence();
				if (this._selfDisableWhenDone)
				{
					// Disabling runs OnDisable, which may snap colors again when _restoreOnDisable
					// is set.
					base.enabled = false;
				}
				this._endMessageSent = true;
			}
		}
	}

	private void UpdateColors(float lerpValue)
	{
		// Advanced once per component across all loops, matching the order the color lists were
		// filled in.
		int colorIndex = 0;
		for (int i = 0; i < this._tk2dBaseSprites.Count; i++)
		{
			tk2dBaseSprite tk2dBaseSprite = this._tk2dBaseSprites[i];
			tk2dBaseSprite.color = this.RestrictColorChange(tk2dBaseSprite.color, Color.Lerp(this._initialColors[colorIndex], this._finalColors[colorIndex], lerpValue));
			colorIndex++;
		}
		for (int j = 0; j < this._spriteRenderers.Count; j++)
		{
			SpriteRenderer spriteRenderer = this._spriteRenderers[j];
			spriteRenderer.color = this.RestrictColorChange(spriteRenderer.color, Color.Lerp(this._initialColors[colorIndex], this._finalColors[colorIndex], lerpValue));
			colorIndex++;
		}
		for (int k = 0; k < this._meshFilters.Count; k++)
		{
			MeshFilter meshFilter = this._meshFilters[k];
			// The Color to Color32 conversion rounds each channel to a byte.
			Color32 color = Color.Lerp(this._initialColors[colorIndex], this._finalColors[colorIndex], lerpValue);
			Mesh mesh = meshFilter.mesh;
			List<Color32> meshColors = new List<Color32>();
			mesh.GetColors(meshColors);
			if (mesh != null)
			{
				Vector3[] vertices = mesh.vertices;
				List<Color32> newColors = new List<Color32>(vertices.Length);
				for (int l = 0; l < vertices.Length; l++)
				{
					// Every vertex gets the same lerped color, but with _onlyControlAlpha each
					// vertex keeps its own RGB, so per-vertex tints survive.
					newColors.Add(this.RestrictColorChange(meshColors[l], color));
				}
				mesh.SetColors(newColors);
			}
			colorIndex++;
		}
		for (int m = 0; m < this._textMeshes.Count; m++)
		{
			TextMesh textMesh = this._textMeshes[m];
			textMesh.color = this.RestrictColorChange(textMesh.color, Color.Lerp(this._initialColors[colorIndex], this._finalColors[colorIndex], lerpValue));
			colorIndex++;
		}
		for (int n = 0; n < this._textMeshesPro.Count; n++)
		{
			TMPro.TextMeshPro textMeshPro = this._textMeshesPro[n];
			textMeshPro.color = this.RestrictColorChange(textMeshPro.color, Color.Lerp(this._initialColors[colorIndex], this._finalColors[colorIndex], lerpValue));
			colorIndex++;
		}
		for (int textMeshProUGUIIndex = 0; textMeshProUGUIIndex < this._textMeshesProUGUI.Count; textMeshProUGUIIndex++)
		{
			TMPro.TextMeshProUGUI textMeshProUGUI = this._textMeshesProUGUI[textMeshProUGUIIndex];
			textMeshProUGUI.color = this.RestrictColorChange(textMeshProUGUI.color, Color.Lerp(this._initialColors[colorIndex], this._finalColors[colorIndex], lerpValue));
			colorIndex++;
		}
		for (int textIndex = 0; textIndex < this._texts.Count; textIndex++)
		{
			Text text = this._texts[textIndex];
			// Text and Image bypass RestrictColorChange and take the full lerped color, whose RGB
			// is the one recorded in OnEnable.
			text.canvasRenderer.SetColor(Color.Lerp(this._initialColors[colorIndex], this._finalColors[colorIndex], lerpValue));
			colorIndex++;
		}
		for (int imageIndex = 0; imageIndex < this._images.Count; imageIndex++)
		{
			Image image = this._images[imageIndex];
			image.canvasRenderer.SetColor(Color.Lerp(this._initialColors[colorIndex], this._finalColors[colorIndex], lerpValue));
			colorIndex++;
		}
	}

	/// <summary>
	/// With _onlyControlAlpha, a red base and a lerped white at alpha 0.3 give red at alpha 0.3.
	/// </summary>
	private Color RestrictColorChange(Color baseColor, Color newColor)
	{
		if (!this._onlyControlAlpha)
		{
			return newColor;
		}
		return new Color(baseColor.r, baseColor.g, baseColor.b, newColor.a);
	}

	/// <summary>
	/// FADE_IN is set to its final colors and every other type to its initial colors, for example
	/// FADE_OUT back to its starting alpha.
	/// </summary>
	private void OnDisable()
	{
		if (this._restoreOnDisable)
		{
			if (this._fadeType == FadeEverything.FadeType.FADE_IN)
			{
				this.UpdateColors(1f);
			}
			else
			{
				this.UpdateColors(0f);
			}
		}
	}

	/// <summary>
	/// Each value picks a start and end alpha in GetInitialAlpha and GetFinalAlpha; "current" alpha
	/// means the alpha recorded in OnEnable.
	/// </summary>
	public enum FadeType
	{
		FADE_IN,
		FADE_OUT,
		FADE_IN_ALPHA_ONE,
		FADE_IN_ZERO_TO_ONE,
		FADE_OUT_ONE_TO_ZERO,
		FADE_TO_ALPHA_VALUE
	}
}
