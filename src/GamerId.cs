/*
 * Keeps a UI badge showing the signed-in user's gamer tag and picture, and hides it while
 * PlatformManager reports no active user. UpdateUser does the work and runs on Start, on OnEnable,
 * every second through InvokeRepeating, and whenever UserStateChanged fires. _userUpToDate makes
 * repeat calls cheap, because the name and picture are fetched again only after a user change or
 * after the user was lost. Each time the badge is enabled its button is disabled until the save
 * system reports it is ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamerId : MonoBehaviour
{
    public Text _text;
    public Image _image;
    public MenuButton _button;
    private bool _userUpToDate;

    void Start()
    {
        if (!_userUpToDate)
        {
            UpdateUser();
        }
        PlatformManager.Instance.UserStateChanged += OnUserChanged;

        InvokeRepeating("UpdateUser", 0, 1);
    }

    private void OnEnable()
    {
        if (!_userUpToDate)
        {
            UpdateUser();
        }

        _button.interactable = false;
    }

    private void Update()
    {
        if (!_button.interactable && SaveManager.GetInstance().isSaveGameReady)
        {
            _button.interactable = true;
        }
    }

    private void OnDestroy()
    {
        PlatformManager.Instance.UserStateChanged -= OnUserChanged;
    }

    private void OnUserChanged()
    {
        _userUpToDate = false;
        UpdateUser();
    }

    private void UpdateUser()
    {

        if (PlatformManager.Instance.HasActiveUser())
        {
            if (!_userUpToDate)
            {
                gameObject.SetActive(true);

                string playerName = PlatformManager.Instance.GetGamerTag();
                CharacterInfo ci = new CharacterInfo();


                //workaround for bad unity font support. Iterate through every character and see if unity could load them
                for (int i = 0; i < playerName.Length; i++)
                {
                    var letter = playerName[i];
                    if (letter == ' ')
                        continue;

                    _text.font.RequestCharactersInTexture(playerName);
                    _text.font.GetCharacterInfo(letter, out ci, _text.font.fontSize);

                    //if the glyph was not found or has no width/height we need to replace it
                    if (ci.glyphWidth == 0)
                        playerName = playerName.Replace(playerName[i], '□');
                }

                
                if (_text.text != playerName)
                {
                    _text.text = playerName;
                }


                PlatformManager.Instance.GetGamerPicture(_image);

                _userUpToDate = true;
            }

        }
        else
        {
            // Hides the badge only on the change from a shown user to none. Clearing the flag
            // makes sure a returning user's name and picture are fetched again.
            if (_userUpToDate)
            {
                gameObject.SetActive(false);
            }

            _userUpToDate = false;
        }
    }
}
