/*
 * Builds and plays a scrolling credits roll. PopulateCredits can fill the section list from rows
 * of table cells. Start creates a localized title text and a names text under the holder for each
 * section. While enabled, Update moves the scrolling object up at _scrollSpeed to a fixed stop. It
 * ends on its own _timeBeforeAutoCancel seconds after the scroll distance passes that stop. It can
 * end sooner on any button once _activeTimer exceeds _timeBeforeInputCancel. OnEnable takes input,
 * the cursor and UI navigation, and EndCredits restores them once, then either plays the fade-out
 * in the menu scene or loads that scene.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollingCredits : MonoBehaviour
{
    [Serializable]
    public class CreditSection
    {
        public string sectionName;
        public List<string> names;
        [HideInInspector]
        public TextMeshProUGUI sectionNameText;
        [HideInInspector]
        public TextMeshProUGUI namesText;
    }

    public bool _isInGame;
    public string _menuSceneName = "StartMenu";
    public float _scrollSpeed = 10.0f;
    public float _timeBeforeInputCancel = 3.0f;
    public float _timeBeforeAutoCancel = 5.0f;
    public RectTransform _scrollingObject;
    public RectTransform _creditHolder;
    public ManagedMusic _music;
    public GameObject _fadeOutSequence;
    public EventSystem _eventSystem;

    public TMP_FontAsset sectionFont;
    public Color sectionFontColor;
    public float sectionFontSize;
    public float largeFontSize;
    public FontStyles sectionFontStyle;
    public TextAlignmentOptions sectionAlignment;
    public TMP_FontAsset nameFont;
    public Color nameFontColor;
    public float nameFontSize;
    public FontStyles nameFontStyle;
    public TextAlignmentOptions nameAlignment;
    public float preferredWidth;

    public List<CreditSection> _credits;

    private float _activeTimer;
    private float _autoEndTimer;
    private float _progression;
    private bool _initialCursorState;
    private GameObject _lastSelectedObject;
    private Rect _initialBounds;
    private bool _isPositioned;
    private bool _isFinished;

    private void Start()
    {
        for (int i = 0; i < _credits.Count; i++)
        {
            var curSection = _credits[i];

            GameObject sectionName = new GameObject();
            sectionName.name = curSection.sectionName + "_title";
            sectionName.transform.SetParent(_creditHolder.transform, false);

            var large = false;

            // A leading "*" marks a section whose title uses largeFontSize. The star is stripped
            // before the name is used as a localization key, so "*Thanks" becomes key "Thanks".
            if (curSection.sectionName.StartsWith("*"))
            {
                large = true;
                curSection.sectionName = curSection.sectionName.Substring(1);
            }

            TextMeshProUGUI nameText = sectionName.AddComponent<TextMeshProUGUI>();
            // The title keeps a LocalizedText keyed to the section name, and its text is also set
            // directly below.
            LocalizedText localText = sectionName.AddComponent<LocalizedText>();
            localText._localizedKey = curSection.sectionName;

            nameText.enableWordWrapping = true;
            nameText.font = sectionFont;
            nameText.color = sectionFontColor;
            nameText.fontSize = large ? largeFontSize : sectionFontSize;
            nameText.fontStyle = sectionFontStyle;
            nameText.text = GameUtil.LocalizeText(curSection.sectionName);
            nameText.alignment = sectionAlignment;
            nameText.overflowMode = TextOverflowModes.Overflow;

            GameObject nameList = new GameObject();
            nameList.name = curSection.sectionName + "_name";
            nameList.transform.SetParent(_creditHolder.transform, false);

            TextMeshProUGUI names = nameList.AddComponent<TextMeshProUGUI>();
            names.enableWordWrapping = true;
            names.font = nameFont;
            names.color = nameFontColor;
            names.fontSize = nameFontSize;
            names.fontStyle = nameFontStyle;
            names.alignment = nameAlignment;
            names.overflowMode = TextOverflowModes.Overflow;

            // Each name is followed by a newline, so the names text holds one name per line.
            foreach (string name in curSection.names)
            {
                names.text += name + '\n';
            }

            curSection.sectionNameText = nameText;
            curSection.namesText = names;

            // The rect before layout runs; Update compares against it to detect when the content
            // has been sized.
            _initialBounds = _scrollingObject.rect;
        }
    }

    private void OnEnable()
    {
        _isFinished = false;
        _activeTimer = 0.0f;
        _autoEndTimer = 0.0f;
        _progression = 0.0f;
        _music.gameObject.SetActive(true);
        GameUtil.Input.enabled = false;
        // The cursor visibility is saved so EndCredits can restore it.
        _initialCursorState = Cursor.visible;
        GameUtil.Input.SetCursorActive(false);
        Cursor.visible = false;

        // Navigation is turned off so the menu selection cannot move under the credits; the
        // current selection is stored for EndCredits.
        _eventSystem.sendNavigationEvents = false;
        _lastSelectedObject = _eventSystem.currentSelectedGameObject;

        // When the white transition-in finishes, OnLevelLoad resumes the game and hides the
        // credits; OnDisable unsubscribes.
        LevelLoader.GetInstance()._whiteTransitionIn.SequenceCompleted += OnLevelLoad;
    }

    private void Update()
    {
        if (!_isPositioned)
        {
            // Once layout has changed the rect, the content is placed once with its top edge at
            // the starting line: y is set to minus the rect's max y.
            if (!_scrollingObject.rect.Equals(_initialBounds))
            {
                UpdateInitialPosition();
            }
        }

        var newPos = _scrollingObject.transform.localPosition;
        newPos += Vector3.up * _scrollSpeed * Time.deltaTime;
        // Position is clamped at height minus 540; a content height of 3000 stops at y = 2460.
        newPos.y = Mathf.Min(newPos.y, _scrollingObject.sizeDelta.y - 540.0f);

        foreach (var creditSection in _credits)
        {
            // Both alignments are reapplied every frame.
            creditSection.sectionNameText.alignment = sectionAlignment;
            creditSection.namesText.alignment = nameAlignment;
        }

        // Only the movement actually applied is counted, so progression stops growing once the
        // clamp holds y still.
        _progression += (newPos.y - _scrollingObject.transform.localPosition.y);
        _scrollingObject.transform.localPosition = newPos;

        // The credits end automatically once the distance scrolled since OnEnable exceeds the same
        // height minus 540 and _autoEndTimer passes _timeBeforeAutoCancel.
        if (_progression > _scrollingObject.sizeDelta.y - 540.0f)
        {
            if (_autoEndTimer > _timeBeforeAutoCancel)
            {
                EndCredits();
            }
            _autoEndTimer += Time.deltaTime;
        }

        if (GameUtil.AnyButtonPressed(true) && _activeTimer > _timeBeforeInputCancel)
        {
            EndCredits();
        }

        // The input-cancel timer only advances in the menu scene, when the player's health is at
        // or below zero, or when _isInGame is false; otherwise a button press never ends the
        // credits here.
        if (LevelLoader.GetInstance().CurrentLevel.levelName == _menuSceneName || GameUtil.PlayerPawn.health <= 0.0f || !_isInGame)
        {
            _activeTimer += Time.deltaTime;
        }
    }

    private void OnDisable()
    {
        LevelLoader.GetInstance()._whiteTransitionIn.SequenceCompleted -= OnLevelLoad;
        _isPositioned = false;
    }

    private void OnLevelLoad(SequentiableBehaviour sequence)
    {
        PauseScreen.GetInstance().ResumeGame();
        gameObject.SetActive(false);
    }

    private void UpdateInitialPosition()
    {
        var bounds = _scrollingObject.rect;
        _scrollingObject.transform.localPosition = new Vector3(0.0f, -bounds.max.y, 0.0f);
        _isPositioned = true;
    }

    public void EndCredits()
    {
        // _isFinished makes the ending run once per enable; OnEnable resets it.
        if (!_isFinished)
        {
            _isFinished = true;

            GameUtil.MusicManager.StopMusic(_music, _music._musicLayer);
            GameUtil.Input.enabled = true;
            Cursor.visible = _initialCursorState;

            _eventSystem.sendNavigationEvents = true;
            _eventSystem.SetSelectedGameObject(_lastSelectedObject);

            // Inside the menu scene the fade-out sequence is activated; anywhere else the menu
            // scene is loaded.
            if (LevelLoader.GetInstance().CurrentLevel.levelName == _menuSceneName)
            {
                _fadeOutSequence.SetActive(true);
            }
            else
            {
                LevelLoader.GetInstance().CleanLoadLevel(_menuSceneName, string.Empty);
            }
        }
    }

    /// <summary>
    /// Rebuilds _credits from rows of cells. A row's first non-empty cell names a new section,
    /// except "%newline", which adds a blank line to the current section. Later non-empty cells are
    /// names. One trailing tab is trimmed from each cell, and cells before any section are dropped.
    /// For example, rows ["Art","A","B"], ["%newline"] and ["","C"] produce section Art with names
    /// A, B, a blank line, and C.
    /// </summary>
    public void PopulateCredits(List<List<string>> values)
    {
        _credits.Clear();
        CreditSection curSection = null;

        foreach (List<string> row in values)
        {
            bool isFirstCell = true;

            foreach (string cell in row)
            {
                string s = cell;

                if (s.EndsWith("\t"))    //	Remove blank cell
                    s = cell.Substring(0, cell.Length - 1);

                if (s != string.Empty && s != "\t")
                {
                    if (isFirstCell)
                    {
                        if (s != "%newline")
                        {
                            curSection = new CreditSection();
                            curSection.sectionName = s;
                            curSection.names = new List<string>();
                            _credits.Add(curSection);
                        }
                        else if (curSection != null)
                        {
                            curSection.names.Add(string.Empty);
                        }
                    }
                    else if (curSection != null)
                    {
                        curSection.names.Add(s);
                    }
                }
                // Set after every cell, even an empty one, so a row whose first cell is blank only
                // adds names.
                isFirstCell = false;
            }
        }
    }
}
