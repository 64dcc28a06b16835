/*
 * Drives a prompt label. While a user is active and the loading object is shown, it switches once
 * to white localized loading text. Otherwise it pulses the label's colour between white and 65%
 * white.
 */
using UnityEngine;
using UnityEngine.UI;

public class PressToValidateUser : MonoBehaviour
{
    public Text _text;
    public GameObject _loadingObject;

    private float _pollStartTime;
    private bool _loadingText;

    void Start()
    {
        _pollStartTime = Time.realtimeSinceStartup + 0.15f; //offset so it starts at white color instead of fading in
    }

    void Update()
    {
        if (PlatformManager.Instance.HasActiveUser() && _loadingObject.activeSelf)
        {
            if (!_loadingText)
            {
                _text.color = Color.white;
                _text.text = GameUtil.LocalizeText("Global.Loading");
                _loadingText = true;
            }
        }
        else
        {
            _text.color = Color.Lerp(Color.white, Color.white * 0.65f, Mathf.PingPong(Time.realtimeSinceStartup + 0.15f - _pollStartTime, 1.0f));
            // Clearing the flag lets the loading text be set again the next time a user is active
            // and the loading object is shown.
            _loadingText = false;
        }

        
    }
}
