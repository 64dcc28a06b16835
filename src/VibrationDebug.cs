/*
 * A debug tool that lets player 0 adjust controller vibration settings from the gamepad and shows
 * them on screen. Update reads repeating buttons to start or stop vibration and to step
 * amplitudes, duration and delay within clamped ranges. It reads stick deflection to step the two
 * frequencies. Vibrate starts a coroutine that waits the delay and then drives every joystick that
 * supports vibration. StopVibration cancels pending coroutines and silences those joysticks. OnGUI
 * redraws every value on each GUI pass.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class VibrationDebug : MonoBehaviour
{
    public float           _vibrationTime;        // Time of vibrations (in seconds).
    public float           _vibrationDelay;       // Start vibration after this delay (in seconds)
    /// <summary>
    /// Update clamps all four amplitudes to 0..1. DelayedVibrate sends only the two low amplitudes
    /// to the motors.
    /// </summary>
    [Range(0, 1)] public float leftMotorAmplitudeLow;
    [Range(0, 1)] public float rightMotorAmplitudeLow;
    [Range(0, 1)] public float leftMotorAmplitudeHigh;
    [Range(0, 1)] public float rightMotorAmplitudeHigh;

    public int fontSize = 12;
    /// <summary>
    /// Copied to input behavior 0 once on enable. It sets how often GetButtonRepeating fires while
    /// a button is held, so later changes need a re-enable.
    /// </summary>
    public int buttonRepeatRate = 10;
    /// <summary>
    /// Update clamps both frequencies to the same bounds as their Range attributes.
    /// </summary>
    [Range(40.0f, 640.0f), Tooltip("The optimal low frequency for the Switch controllers is 160 Hz")]   public float lowFrequency  = 160.0f;
    [Range(80.0f, 1280.0f), Tooltip("The optimal high frequency for the Switch controllers is 320 Hz")] public float highFrequency = 320.0f;
    
    [Space(6.0f)]
    public float _timeStep = 0.05f;
    public float _amplitudeStep = 0.05f;
    public float _frequencyStep = 5.0f;
    
    /// <summary>
    /// Every call starts an independent coroutine, so repeated presses stack several delayed
    /// vibrations.
    /// </summary>
    public void Vibrate()
    {
        StartCoroutine(DelayedVibrate());
    }

    public void StopVibration()
    {
        // Coroutines are stopped first so that a pending delayed vibration cannot restart the
        // motors after they are silenced.
        StopAllCoroutines();
        foreach(Rewired.Joystick joystick in ReInput.controllers.Joysticks)
        {
            if(joystick.supportsVibration)
            {
                joystick.StopVibration();
            }
        }
    }

    IEnumerator DelayedVibrate()
    {
        yield return new WaitForSeconds(_vibrationDelay);

        foreach(Rewired.Joystick joystick in ReInput.controllers.Joysticks)
        {
            if(joystick.supportsVibration)
            {
                // The left and right low amplitudes are sent with the same _vibrationTime for both
                // motors.
                joystick.SetVibration(leftMotorAmplitudeLow, rightMotorAmplitudeLow, _vibrationTime, _vibrationTime);
			}
        }
    }
    
    void OnEnable()
    {
        Rewired.ReInput.mapping.GetInputBehavior(0, 0).buttonRepeatRate = buttonRepeatRate;
    }

    void Update()
    {
        // GetButtonRepeating fires on the press and then again at the repeat rate while the button
        // is held, so holding keeps stepping.
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonRepeating("StartVibration")) {
            Vibrate();
        }
        
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonRepeating("StopVibration")) {
            StopVibration();
        }
        

        if(Rewired.ReInput.players.GetPlayer(0).GetButtonRepeating("Jump"))
        {
            // Jump lowers and RangedAttack raises both high amplitudes together. For example, 0.03
            // minus 0.05 clamps to 0.
            leftMotorAmplitudeHigh = leftMotorAmplitudeHigh - _amplitudeStep < 0.0f ? 0.0f : leftMotorAmplitudeHigh - _amplitudeStep;
            rightMotorAmplitudeHigh = rightMotorAmplitudeHigh - _amplitudeStep < 0.0f ? 0.0f : rightMotorAmplitudeHigh - _amplitudeStep;
        }

        if(Rewired.ReInput.players.GetPlayer(0).GetButtonRepeating("RangedAttack"))
		{
            leftMotorAmplitudeHigh = leftMotorAmplitudeHigh + _amplitudeStep > 1.0f ? 1.0f : leftMotorAmplitudeHigh + _amplitudeStep;
            rightMotorAmplitudeHigh = rightMotorAmplitudeHigh + _amplitudeStep > 1.0f ? 1.0f : rightMotorAmplitudeHigh + _amplitudeStep;
		}

        // Attack lowers and Dodge raises the low amplitudes, which are the ones DelayedVibrate
        // actually sends.
        if(Rewired.ReInput.players.GetPlayer(0).GetButtonRepeating("Attack"))
		{
            leftMotorAmplitudeLow = leftMotorAmplitudeLow - _amplitudeStep < 0.0f ? 0.0f : leftMotorAmplitudeLow - _amplitudeStep;
            rightMotorAmplitudeLow = rightMotorAmplitudeLow - _amplitudeStep < 0.0f ? 0.0f : rightMotorAmplitudeLow - _amplitudeStep;
		}

        if(Rewired.ReInput.players.GetPlayer(0).GetButtonRepeating("Dodge"))
		{
            leftMotorAmplitudeLow = leftMotorAmplitudeLow + _amplitudeStep > 1.0f ? 1.0f : leftMotorAmplitudeLow + _amplitudeStep;
            rightMotorAmplitudeLow = rightMotorAmplitudeLow + _amplitudeStep > 1.0f ? 1.0f : rightMotorAmplitudeLow + _amplitudeStep;
		}

        // ShowMap and HookShot step the duration, while UseHealItem and TriggerFinisher step the
        // delay.
        if(Rewired.ReInput.players.GetPlayer(0).GetButtonRepeating("ShowMap"))
		{
            _vibrationTime = _vibrationTime - _timeStep < 0.0f ? 0.0f : _vibrationTime - _timeStep;
		}

        if(Rewired.ReInput.players.GetPlayer(0).GetButtonRepeating("HookShot"))
		{
            _vibrationTime = _vibrationTime + _timeStep > 1.0f ? 1.0f : _vibrationTime + _timeStep;
		}

        if(Rewired.ReInput.players.GetPlayer(0).GetButtonRepeating("UseHealItem"))
		{
            _vibrationDelay = _vibrationDelay - _timeStep < 0.0f ? 0.0f : _vibrationDelay - _timeStep;
		}

        if(Rewired.ReInput.players.GetPlayer(0).GetButtonRepeating("TriggerFinisher"))
		{
            _vibrationDelay = _vibrationDelay + _timeStep > 1.0f ? 1.0f : _vibrationDelay + _timeStep;
		}

        // Unlike the buttons, a stick held beyond ±0.8 steps its frequency on every frame.
        // Horizontal moves the low frequency and vertical moves the high one. Example: from 160
        // with step 5, the low frequency reaches 640 after 96 frames.
        if(Rewired.ReInput.players.GetPlayer(0).GetAxisRaw("Horizontal") < -0.8f)
		{
            lowFrequency = lowFrequency - _frequencyStep < 40.0f ? 40.0f : lowFrequency - _frequencyStep;
		}

        if(Rewired.ReInput.players.GetPlayer(0).GetAxisRaw("Horizontal") > 0.8f)
		{
            lowFrequency = lowFrequency + _frequencyStep > 640.0f ? 640.0f : lowFrequency + _frequencyStep;
		}

        if(Rewired.ReInput.players.GetPlayer(0).GetAxisRaw("Vertical") < -0.8f)
		{
            highFrequency = highFrequency - _frequencyStep < 80.0f ? 80.0f : highFrequency - _frequencyStep;
		}

        if(Rewired.ReInput.players.GetPlayer(0).GetAxisRaw("Vertical") > 0.8f)
		{
            highFrequency = highFrequency + _frequencyStep > 1280.0f ? 1280.0f : highFrequency + _frequencyStep;
		}
    }

    void OnGUI()
    {
        // The styles are rebuilt on every OnGUI call, and OnGUI can run several times per frame.
        GUIStyle labelStyle = new GUIStyle();
        GUIStyle valueStyle = new GUIStyle();
        labelStyle.normal.textColor = Color.white;
        valueStyle.normal.textColor = Color.green;
        labelStyle.fontSize = fontSize;
        valueStyle.fontSize = fontSize;

        // Labels sit in a 250-pixel column at x 10, with their values beside them at x 260. Rows
        // are 15 apart, with a double gap between groups.
        float x = 10.0f;
        float w = 250.0f;
        float y = 25.0f;
        float dy = 15.0f;
        float h = 20.0f;

        GUI.Label(new Rect(x,     y,           w, h), "Vibration time: ", labelStyle);
        GUI.Label(new Rect(x + w, y,           w, h), _vibrationTime.ToString("n2"), valueStyle);
        y += dy;

        GUI.Label(new Rect(x,     y,           w, h), "Vibration delay: ", labelStyle);
        GUI.Label(new Rect(x + w, y,           w, h), _vibrationDelay.ToString("n2"), valueStyle);
        y += 2.0f * dy;

        GUI.Label(new Rect(x,     y,           w, h), "Left low amplitude: ", labelStyle);
        GUI.Label(new Rect(x + w, y,           w, h), leftMotorAmplitudeLow.ToString("n2"), valueStyle);
        y += dy;
        
        GUI.Label(new Rect(x,     y,           w, h), "Right low amplitude: ", labelStyle);
        GUI.Label(new Rect(x + w, y,           w, h), rightMotorAmplitudeLow.ToString("n2"), valueStyle);
        y += 2.0f * dy;

        GUI.Label(new Rect(x,     y,           w, h), "Left high amplitude: ", labelStyle);
        GUI.Label(new Rect(x + w, y,           w, h), leftMotorAmplitudeHigh.ToString("n2"), valueStyle);
        y += dy;
        
        GUI.Label(new Rect(x,     y,           w, h), "Right high amplitude: ", labelStyle);
        GUI.Label(new Rect(x + w, y,           w, h), rightMotorAmplitudeHigh.ToString("n2"), valueStyle);
        y += 2.0f * dy;

        GUI.Label(new Rect(x,     y,           w, h), "Low frequency: ", labelStyle);
        GUI.Label(new Rect(x + w, y,           w, h), lowFrequency.ToString("n2"), valueStyle);
        y += dy;
        
        GUI.Label(new Rect(x,     y,           w, h), "High frequency: ", labelStyle);
        GUI.Label(new Rect(x + w, y,           w, h), highFrequency.ToString("n2"), valueStyle);
    }
}
