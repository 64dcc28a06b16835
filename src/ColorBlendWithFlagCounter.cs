/*
 * Blends the colour of sprites, meshes, text and UI graphics under the listed objects between
 * _fromColor and _toColor. The blend position is the fraction of observed flags set in the current
 * save game. Awake collects the components once; colours are then applied once in Awake or on
 * every enable, and optionally again on each flag change through the flag listener.
 * RestrictColorChange decides whether RGB, alpha or both follow the blend.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ColorBlendWithFlagCounter : MonoBehaviour, IFlagListener
{
	public List<GameFlag> _observedFlags = new List<GameFlag>();

	public List<GameObject> _gameObjectsToModify = new List<GameObject>();

	public Color _fromColor;

	public Color _toColor;

	public bool _doCheckOnEachEnable;

	public bool _doCheckOnEachFlagChange;

	public bool _controlAlpha;

	public bool _onlyControlAlpha;

	public bool _onlyBlendMaterial;

	private tk2dBaseSprite[] _tk2dBaseSprites;

	private SpriteRenderer[] _spriteRenderers;

	private MeshFilter[] _meshFilters;

	private TextMesh[] _textMeshes;

	private TextMeshPro[] _textMeshesPro;

	private Text[] _texts;

	private Image[] _images;

	private void Awake()
	{
		_tk2dBaseSprites = new tk2dBaseSprite[0];
		_spriteRenderers = new SpriteRenderer[0];
		_meshFilters = new MeshFilter[0];
		_textMeshes = new TextMesh[0];
		_textMeshesPro = new TextMeshPro[0];
		_texts = new Text[0];
		_images = new Image[0];
		foreach (GameObject item in _gameObjectsToModify)
		{
			if (!(item != null))
			{
				continue;
			}
			// Each object's results are placed before those already gathered. A component under
			// two listed objects, one nested in the other, appears twice.
			_tk2dBaseSprites = item.GetComponentsInChildren<tk2dBaseSprite>().Concat(_tk2dBaseSprites).ToArray();
			_spriteRenderers = item.GetComponentsInChildren<SpriteRenderer>().Concat(_spriteRenderers).ToArray();
			_meshFilters = item.GetComponentsInChildren<MeshFilter>().Concat(_meshFilters).ToArray();
			_textMeshes = item.GetComponentsInChildren<TextMesh>().Concat(_textMeshes).ToArray();
			_textMeshesPro = item.GetComponentsInChildren<TextMeshPro>().Concat(_textMeshesPro).ToArray();
			_texts = item.GetComponentsInChildren<Text>().Concat(_texts).ToArray();
			_images = item.GetComponentsInChildren<Image>().Concat(_images).ToArray();
		}
		// Without per-enable checks, the colours are set once here and change afterwards only
		// through flag-change callbacks.
		if (!_doCheckOnEachEnable)
		{
			CheckFlags();
		}
	}

	private void OnEnable()
	{
		if (_doCheckOnEachEnable)
		{
			CheckFlags();
		}
		if (_doCheckOnEachFlagChange)
		{
			// Registration follows the enabled state, added here and removed in OnDisable, so a
			// disabled object gets no FlagChanged calls.
			SaveManager.GetInstance().currentSaveGame.AddFlagListener(this);
		}
	}

	private void OnDisable()
	{
		if (_doCheckOnEachFlagChange)
		{
			SaveManager.GetInstance().currentSaveGame.RemoveFlagListener(this);
		}
	}

	public void FlagChanged(GameFlag flag, bool hasFlag)
	{
		CheckFlags();
	}

	public bool IsTemporary()
	{
		return false;
	}

	private void CheckFlags()
	{
		float num = 0f;
		foreach (GameFlag observedFlag in _observedFlags)
		{
			if (SaveManager.GetInstance().currentSaveGame.HasFlag(observedFlag, false))
			{
				num += 1f;
			}
		}
		// Turns the count into a 0 to 1 blend factor: 2 of 3 flags set gives about 0.667. An empty
		// flag list gives 0, which is _fromColor.
		num = ((_observedFlags.Count != 0) ? (num / (float)_observedFlags.Count) : 0f);
		Color lerpedColor = Color.Lerp(_fromColor, _toColor, num);
		// Drops mesh filters that belong to tk2d sprites or TextMeshPro, which are coloured
		// through their own properties, and meshes without vertex colours. The field is
		// reassigned, so the filtering carries over to later calls.
		_meshFilters = _meshFilters.Where((MeshFilter p) => p.GetComponent<tk2dBaseSprite>() == null && p.GetComponent<TextMeshPro>() == null && p.mesh.colors.Length > 0).ToArray();
		// With _onlyBlendMaterial set, only tk2d sprites are affected, through their material's
		// _ColorMult, and every other collected component is left as it is.
		if (!_onlyBlendMaterial)
		{
			tk2dBaseSprite[] tk2dBaseSprites = _tk2dBaseSprites;
			foreach (tk2dBaseSprite tk2dBaseSprite in tk2dBaseSprites)
			{
				tk2dBaseSprite.color = RestrictColorChange(tk2dBaseSprite.color, lerpedColor);
			}
			SpriteRenderer[] spriteRenderers = _spriteRenderers;
			foreach (SpriteRenderer spriteRenderer in spriteRenderers)
			{
				spriteRenderer.color = RestrictColorChange(spriteRenderer.color, lerpedColor);
			}
			MeshFilter[] meshFilters = _meshFilters;
			foreach (MeshFilter meshFilter in meshFilters)
			{
				Mesh mesh = meshFilter.mesh;
				if (!(mesh != null))
				{
					continue;
				}
				Vector3[] vertices = mesh.vertices;
				// Reads the existing vertex colours, so each vertex keeps its own base colour
				// before the blend.
				Color32[] array = mesh.colors32;
				for (int j = 0; j < vertices.Length; j++)
				{
					array[j] = RestrictColorChange(array[j], lerpedColor);
				}
				mesh.colors32 = array;
			}
			TextMesh[] textMeshes = _textMeshes;
			foreach (TextMesh textMesh in textMeshes)
			{
				textMesh.color = RestrictColorChange(textMesh.color, lerpedColor);
			}
			TextMeshPro[] textMeshesPro = _textMeshesPro;
			foreach (TextMeshPro textMeshPro in textMeshesPro)
			{
				textMeshPro.color = RestrictColorChange(textMeshPro.color, lerpedColor);
			}
			Text[] texts = _texts;
			foreach (Text text in texts)
			{
				// UI text and images are tinted through their CanvasRenderer colour, leaving the
				// Graphic's own color value unchanged.
				text.canvasRenderer.SetColor(RestrictColorChange(text.canvasRenderer.GetColor(), lerpedColor));
			}
			Image[] images = _images;
			foreach (Image image in images)
			{
				image.canvasRenderer.SetColor(RestrictColorChange(image.canvasRenderer.GetColor(), lerpedColor));
			}
			return;
		}
		tk2dBaseSprite[] tk2dBaseSprites2 = _tk2dBaseSprites;
		foreach (tk2dBaseSprite tk2dBaseSprite2 in tk2dBaseSprites2)
		{
			tk2dBaseSprite2.CachedRenderer.material.SetColor("_ColorMult", RestrictColorChange(tk2dBaseSprite2.color, lerpedColor));
		}
	}

	/// <summary>
	/// Three modes. _controlAlpha alone returns the full blended colour. _onlyControlAlpha keeps
	/// the base RGB and takes the blended alpha, whatever _controlAlpha is. With neither set, the
	/// result takes the blended RGB and keeps the base alpha, so base (1,1,1,0.5) with blend
	/// (0,0,0,1) gives (0,0,0,0.5).
	/// </summary>
	private Color RestrictColorChange(Color baseColor, Color newColor)
	{
		if (_controlAlpha && !_onlyControlAlpha)
		{
			return newColor;
		}
		if (_onlyControlAlpha)
		{
			return new Color(baseColor.r, baseColor.g, baseColor.b, newColor.a);
		}
		return new Color(newColor.r, newColor.g, newColor.b, baseColor.a);
	}
}
