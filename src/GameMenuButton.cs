/*
 * Menu button tied to one save slot that dims itself when not selected and lets the player erase
 * that slot by holding a button. OnEnable caches the slot's SaveGame and every tinted renderer and
 * text below it, then ChangeAlpha draws them at 0.25; OnSelect and OnDeselect switch that alpha
 * between 1 and 0.25. FixedUpdate counts hold time only while this button is the pause screen's
 * last selection and the slot is not empty. Once the time is reached, it opens the confirmation
 * canvas and hands it the slot index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameMenuButton : MenuButton
{
	public SaveManager.SaveGameIndex _saveIndex;
	public GameObject _newGameConfirmCanvas;

	/// <summary>
	/// Seconds of continuous hold, built from fixedDeltaTime steps; reset on release, on enable and
	/// after the confirm canvas opens.
	/// </summary>
	private float _eraseTimer;
	public float _holdTimeToEraseTimer = 2f;
	private SaveGame _saveGame;
	private tk2dBaseSprite[] _tk2dBaseSprites;
	private SpriteRenderer[] _spriteRenderers;
	private MeshFilter[] _meshFilters;
	private TextMesh[] _textMeshes;
	private TMPro.TextMeshProUGUI[] _textMeshesPro;
	private UnityEngine.UI.Text[] _texts;
	private UnityEngine.UI.Image[] _images;

	protected override void OnEnable() {
		base.OnEnable();

		_saveGame = SaveManager.GetInstance().GetSaveGame(_saveIndex);
		_eraseTimer = 0f;

		// Passing true includes inactive children, so parts hidden at enable time are still
		// tinted; children added after OnEnable are not picked up until the next enable.
		_tk2dBaseSprites = this.gameObject.GetComponentsInChildren<tk2dBaseSprite>(true);
		_spriteRenderers = this.gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		_meshFilters = this.gameObject.GetComponentsInChildren<MeshFilter>(true);
		_textMeshes = this.gameObject.GetComponentsInChildren<TextMesh>(true);
		_textMeshesPro = this.gameObject.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true);
		_texts = this.gameObject.GetComponentsInChildren<UnityEngine.UI.Text>(true);
		_images = this.gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true);

		ChangeAlpha(0.25f);
	}

	public override void OnSelect(BaseEventData eventData) {
		base.OnSelect(eventData);

		ChangeAlpha(1.0f);
	}

	public override void OnDeselect(BaseEventData eventData) {
		base.OnDeselect(eventData);

		ChangeAlpha(0.25f);
	}

	private void FixedUpdate() {
		if (_pauseScreen != null && _pauseScreen._lastSelectedGameObject == this.gameObject) {
			if (!_saveGame.IsEmpty()) {
				// The threshold test comes before the button read, so the canvas opens on the
				// fixed step after the timer crosses it. Example: 2 s at a 0.02 s step needs 100
				// held steps, then one more step to open.
				if (_eraseTimer >= _holdTimeToEraseTimer) {
					_newGameConfirmCanvas.SetActive(true);
					EraseSaveGameMenuAction eraseMenuAction = _newGameConfirmCanvas.GetComponentInChildren<EraseSaveGameMenuAction>();
					// The confirm canvas acts on whichever slot it is handed, so the index is set
					// each time it opens.
					eraseMenuAction._saveIndex = _saveIndex;

					_eraseTimer = 0f;
				}
				else if (GameUtil.Input.GetButton("DeleteGame", true, true)) {
					_eraseTimer += Time.fixedDeltaTime;
				}
				else {
					_eraseTimer = 0f;
				}
			}
		}
	}

	private void ChangeAlpha( float a ) {
		foreach ( tk2dBaseSprite t in _tk2dBaseSprites )
		{
			t.color = new Color(t.color.r, t.color.g, t.color.b, a);
		}
		foreach ( SpriteRenderer s in _spriteRenderers )
		{
			s.color = new Color(s.color.r, s.color.g, s.color.b, a);
		}
		for ( int i = 0; i < _meshFilters.Length; ++i )
		{
			Mesh m = _meshFilters[i].mesh;
			if ( m != null )
			{
				Vector3[] vertices = m.vertices;
				// Each vertex keeps its current RGB, or white where the mesh has no colours, and
				// only alpha comes from a.
				Color32[] oldColors = m.colors32;
				Color32[] colors = new Color32[vertices.Length];
				for ( int j = 0; j < vertices.Length; ++j )
				{
					// Vertices beyond the existing colour array start from white, which covers
					// every vertex when the mesh has no colours.
					Color c = j < oldColors.Length ? (Color)oldColors[j] : Color.white;
					colors[j] = new Color( c.r, c.g, c.b, a );
				}
				m.colors32 = colors;
			}
		}
		foreach ( TextMesh t in _textMeshes ) 
		{
			t.color = new Color(t.color.r, t.color.g, t.color.b, a);
		}
		foreach ( TMPro.TextMeshProUGUI t in _textMeshesPro ) 
		{
			t.color = new Color(t.color.r, t.color.g, t.color.b, a);
		}
		foreach ( UnityEngine.UI.Text t in _texts ) {
			// Text and Image get the tint on their CanvasRenderer, so the component's own color
			// property keeps its authored value.
			t.canvasRenderer.SetColor(new Color(t.color.r, t.color.g, t.color.b, a));
		}
		foreach ( UnityEngine.UI.Image i in _images ) {
			i.canvasRenderer.SetColor(new Color(i.color.r, i.color.g, i.color.b, a));
		}
	}
}
