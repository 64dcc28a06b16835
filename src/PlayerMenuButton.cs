/*
 * Menu button for one Rewired player slot. It shows the platform gamer tag and picture when that
 * player has a controller, and a prompt to connect one otherwise. It refreshes on controller
 * connect or disconnect, on game pause, and on enable. After a platform profile change, which only
 * sets a flag, it refreshes in the next Update. Selection and active-user state are shown by
 * fading the alpha of every sprite, mesh, text and image beneath it. These child components are
 * cached once in Awake.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public class PlayerMenuButton : MenuButton
{
    public int _playerId;
    public TMP_Text _uiName;
    public Image _icon;
    public Sprite _defaultImage;

    private bool _isPlayerConnected;

    private tk2dBaseSprite[] _tk2dBaseSprites;
    private SpriteRenderer[] _spriteRenderers;
    private MeshFilter[] _meshFilters;
    private TextMesh[] _textMeshes;
    private TextMeshProUGUI[] _textMeshesPro;
    private Text[] _texts;
    private Image[] _images;
    private bool _userProfileChanged;

    public bool isPlayerConnected
    {
        get { return _isPlayerConnected; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Inactive children are included, so parts hidden at Awake still fade once shown; children
        // added after Awake are not faded.
        _tk2dBaseSprites = gameObject.GetComponentsInChildren<tk2dBaseSprite>(true);
        _spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        _meshFilters = gameObject.GetComponentsInChildren<MeshFilter>(true);
        _textMeshes = gameObject.GetComponentsInChildren<TextMesh>(true);
        _textMeshesPro = gameObject.GetComponentsInChildren<TextMeshProUGUI>(true);
        _texts = gameObject.GetComponentsInChildren<Text>(true);
        _images = gameObject.GetComponentsInChildren<Image>(true);
    }

    protected override void Start()
    {
        base.Start();

        ReInput.ControllerConnectedEvent += UpdateButtonEvent;
        ReInput.ControllerDisconnectedEvent += UpdateButtonEvent;
        // The PauseScreen instance must already exist at Start; every subscription here is undone
        // in OnDestroy.
        PauseScreen.GetInstance().GamePauseDelegate += GamePauseDelegate;
        PlatformManager.Instance.UserProfileChanged += UserProfileChanged;

        UpdateButton();
        UpdateImage();
    }

    private void Update()
    {
        // The profile event only sets _userProfileChanged; the refresh and the flag reset happen
        // here in the next Update.
        if (_userProfileChanged)
        {
            UpdateButton();
            UpdateImage();
            _userProfileChanged = false;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        ReInput.ControllerConnectedEvent -= UpdateButtonEvent;
        ReInput.ControllerDisconnectedEvent -= UpdateButtonEvent;
        PauseScreen.GetInstance().GamePauseDelegate -= GamePauseDelegate;
        PlatformManager.Instance.UserProfileChanged -= UserProfileChanged;
    }

	protected override void OnEnable ()
	{
        base.OnEnable();
        UpdateButton();
	}

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        ChangeAlpha(1);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        ChangeAlpha(0.75f);
    }

    private void UpdateImage()
    {
        // The default sprite is set first, so the icon still shows something if GetGamerPicture
        // does not replace it.
        _icon.sprite = _defaultImage;
        PlatformManager.Instance.GetGamerPicture(_icon);
    }

    private void UpdateButton()
    {
        // The player counts as disconnected when it is missing, or when it has no joystick and its
        // keyboard id differs from _playerId. For example, player 0 with only keyboard id 0 is
        // connected, while player 1 without a joystick is not unless the keyboard id is 1.
        if (ReInput.players.GetPlayer(_playerId) == null || (ReInput.players.GetPlayer(_playerId).controllers.joystickCount == 0 && ReInput.players.GetPlayer(_playerId).controllers.Keyboard.id != _playerId))
        {
            _uiName.text = "Connect a controller";
            _isPlayerConnected = false;
        }
        else
        {
            // Player 0 shows the bare gamer tag; other slots append the id, as in "Tag (2)".
            _uiName.text = _playerId == 0 ? 
                PlatformManager.Instance.GetGamerTag() : PlatformManager.Instance.GetGamerTag() + " (" + _playerId + ")";
            _isPlayerConnected = true;
        }

        // With no active platform user the whole button is hidden at alpha 0. Otherwise the alpha
        // is 1 when highlighted and 0.75 when not, matching OnSelect and OnDeselect.
        if (!PlatformManager.Instance.HasActiveUser())
        {
            ChangeAlpha(0.0f);
        }
        else if (currentSelectionState == SelectionState.Highlighted)
        {
            ChangeAlpha(1);
        }
        else
        {
            ChangeAlpha(0.75f);
        }
    }

    private void UpdateButtonEvent(ControllerStatusChangedEventArgs obj)
    {
        UpdateButton();
    }

	private void GamePauseDelegate()
	{
		UpdateButton();
	}

    private void UserProfileChanged()
    {
        _userProfileChanged = true;
    }

    private void ChangeAlpha(float a)
    {
        foreach (var sprite in _tk2dBaseSprites)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a);
        }

        foreach (var sprite in _spriteRenderers)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a);
        }

        for (var m = 0; m < _meshFilters.Length; m++)
        {
            // Reading MeshFilter.mesh gives this filter its own mesh instance, so the vertex
            // colors written below do not alter a shared mesh.
            var mesh = _meshFilters[m].mesh;
            if (mesh != null)
            {
                var vertices = mesh.vertices;
                // Vertex RGB is kept from the mesh (white where it has none), and only alpha takes
                // the value passed in.
                var existing = mesh.colors32;
                var cols = new Color32[vertices.Length];

                for (var i = 0; i < vertices.Length; i++)
                {
                    var c = i < existing.Length ? existing[i] : (Color32)Color.white;
                    // Alpha is clamped to 0..1 and rounded to a byte; 0.75 gives 191.25, stored as
                    // 191.
                    cols[i] = new Color32(c.r, c.g, c.b, (byte)Mathf.RoundToInt(Mathf.Clamp01(a) * 255f));
                }
                mesh.colors32 = cols;
            }
        }

        foreach (var textMesh in _textMeshes)
        {
            textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, a);
        }

        foreach (var pro in _textMeshesPro)
        {
            pro.color = new Color(pro.color.r, pro.color.g, pro.color.b, a);
        }

        foreach (var text in _texts)
        {
            // The alpha goes to the canvas renderer, and Text.color keeps its own alpha.
            text.canvasRenderer.SetColor(new Color(text.color.r, text.color.g, text.color.b, a));
        }

        foreach (var image in _images)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, a);
        }
    }
}
