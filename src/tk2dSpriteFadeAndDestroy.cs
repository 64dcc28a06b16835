/*
 * Waits _timeBeforeFade seconds, then fades the sprite's alpha to zero over _fadeTime seconds, and
 * afterwards destroys the whole GameObject.
 */
using UnityEngine;

public class tk2dSpriteFadeAndDestroy : MonoBehaviour {
    public float _fadeTime;
    public float _timeBeforeFade;

    private float _fadeTimer;

    public tk2dSprite _sprite;

    private Color _initialColor;
    private Color _finalColor;

    void Reset()
    {
        // Reset runs in the editor when the component is added, filling in the sprite from the
        // children.
        _sprite = GetComponentInChildren<tk2dSprite>();
    }

	// Use this for initialization
	void Start () {
        _fadeTimer = 0.0f;

        _initialColor = _sprite.color;
        _finalColor = _sprite.color;
        _finalColor.a = 0.0f;
	}
	
	// Update is called once per frame
	protected virtual void LateUpdate () 
    {
        if (_fadeTimer < _timeBeforeFade + _fadeTime) {
            _fadeTimer += Time.deltaTime;
            
            if (_fadeTimer > _timeBeforeFade) {
                // With a 1 s wait and a 2 s fade, a timer of 2 gives a blend of 0.5; Color.Lerp
                // clamps any value past 1.
                _sprite.color = Color.Lerp(_initialColor, _finalColor, (_fadeTimer - _timeBeforeFade) / (_fadeTime));
            }
        }
        else {
            GameObject.Destroy(this.gameObject);
        }
    }
}
