/*
 * Base component for a TextMeshPro label that shows a watched value and briefly flashes a gain or
 * lose color when the value changes. Subclasses override the three empty hooks to subscribe to a
 * source and to write the text. Start records the resting color and sets _isInitialized, so
 * OnEnable and OnDisable only subscribe and unsubscribe after that first Start. ValueChanged picks
 * the flash color and restarts the timer, and Update fades the color back.
 */
using UnityEngine;
using TMPro;

public class ChangingUIValue : MonoBehaviour
{
    public TextMeshPro _text;
    public Color _gainCurrencyColor;
    public Color _loseCurrencyColor;
    public float _gainFlashTime = 0.3f;   //Change full text color for this time

    private Color _initialColor;
    private Color _updateColor;

    private float _initialSize;
    private bool _isInitialized = false;
    
    private float _updateTimer = 0;       //Remaining time for full text change, flash effect

    void Start()
    {
        _initialColor = _text.color;
        _isInitialized = true;
        RegisterListeners();
        UpdateText();
    }

    protected virtual void RegisterListeners()
    {

    }

    protected virtual void UnregisterListeners()
    {

    }

    protected virtual void UpdateText()
    {
        
    }

    protected void OnEnable()
    {
        if (_isInitialized)
        {
            RegisterListeners();
            UpdateText();
        }
    }

    protected void OnDisable()
    {
        if (_isInitialized)
        {
            UnregisterListeners();
        }
    }

    protected void Update()
    {
        if (_updateTimer > 0)
        {
            _updateTimer -= Time.deltaTime;
            // lerpValue falls from 1 to 0. For example, with a flash time of 0.3 and 0.1 s left it
            // is 0.33, a third of the way toward the flash color. Color.Lerp clamps a negative
            // final value to the resting color.
            float lerpValue = _updateTimer / _gainFlashTime;
            _text.color = Color.Lerp(_initialColor, _updateColor, lerpValue);
        }
    }

    protected void ValueChanged(float valueChange)
    {
        // A change of exactly zero counts as a loss.
        if (valueChange > 0)
        {
            _updateColor = _gainCurrencyColor;
        }
        else
        {
            _updateColor = _loseCurrencyColor;
        }
        _updateTimer = _gainFlashTime;
        UpdateText();
    }

    protected void ValueChanged(int valueChange)
    {
        ValueChanged((float)valueChange);
    }
}
