/*
 * Shakes the camera through the ScreenshakeManager while enabled. Enabling registers and starts
 * the shake, and disabling stops it. Every _interval seconds a new random target within a circle
 * of the current intensity is chosen. Update moves the displacement out to that target and back to
 * zero over the interval, and the manager reads the result through screenshakeDisplacement.
 * Intensity can fade to zero over _maxIntensityTime, which defaults to _Time. A positive _Time
 * stops the shake automatically.
 */
using UnityEngine;
using System;
using System.Linq;

public class ScreenShake : MonoBehaviour
{
    public bool _startAtZeroIntensity;
    public float _Time = 1.0f;
    public float _intensity = 0.25f;
    public float _interval = 0.07f;
    public float _maxIntensityTime;

    protected Vector3 _targetPos;
    protected float _shakeTime;
    protected float _usedIntensity;
    protected bool _isShaking;

    /// <summary>
    /// Stays true until Start runs, so a StopShaking before Start or during quit leaves the camera
    /// position alone.
    /// </summary>
    private bool _isQuitting = true;
    private Vector2 _screenshakeDisplacement = new Vector2();

    protected virtual void Start()
    {
        _isQuitting = false;
    }

    protected virtual void OnEnable()
    {
        StartShaking();
    }

    protected virtual void OnDisable()
    {
        StopShaking();
    }

    void OnApplicationQuit()
    {
        _isQuitting = true;
    }

    protected virtual void Update()
    {
        if (_isShaking)
        {
            _shakeTime += Time.deltaTime;

            // Progress goes 1, 0, 1 across the interval, giving zero displacement at the ends and
            // the full target at the midpoint. For example, with an interval of 0.07, the peak
            // comes at 0.035 s.
            float progress = Mathf.Abs(Mathf.Min(_shakeTime / _interval, 1.0f) - 0.5f) * 2;
            _screenshakeDisplacement = Vector3.Lerp(_targetPos, Vector3.zero, progress);
        }
    }

    protected virtual void ChangeTargetPos()
    {
        _shakeTime = 0;
        _targetPos = UnityEngine.Random.insideUnitCircle * _usedIntensity;
        if (_maxIntensityTime > 0)
        {
            // Each target change removes _intensity * _interval / _maxIntensityTime. With 1 s and
            // 0.07, full intensity reaches zero after 15 changes.
            _usedIntensity = Mathf.MoveTowards(_usedIntensity, 0, _interval / _maxIntensityTime * _intensity);
        }
    }

    protected virtual void StartShaking()
    {
        if (_startAtZeroIntensity)
        {
            _usedIntensity = 0f;
        }
        else
        {
            _usedIntensity = _intensity;
        }

        // If _Time is also zero, this stays zero, the decay in ChangeTargetPos is skipped and the
        // intensity holds steady.
        if (_maxIntensityTime <= 0)
        {
            _maxIntensityTime = _Time;
        }

        if (!_isShaking)
        {
            GameUtil.ScreenshakeManager.AddScreenshake(this);
            _isShaking = true;
            ChangeTargetPos();
            InvokeRepeating("ChangeTargetPos", _interval, _interval);            
        }
        else
        {
            // Restarting while already shaking keeps the target cycle running. It resets the
            // intensity and cancels the pending stop, so the Invoke below restarts the full
            // duration.
            CancelInvoke("StopShaking");
        }
        if (_Time > 0)
        {
            // With _Time zero or less, no stop is scheduled and the shake runs until disabled.
            Invoke("StopShaking", _Time);
        }
    }

    protected void StopShaking()
    {
        GameUtil.ScreenshakeManager.RemoveScreenshake(this);
        _isShaking = false;
        CancelInvoke("ChangeTargetPos");
        CancelInvoke("StopShaking");

        if (!_isQuitting && GameUtil.ExplorationCamera)
        {
            GameUtil.ExplorationCamera.transform.localPosition = Vector3.zero;
        }
    }

    public void ChangeUsedIntensity(float intensity)
    {
        _usedIntensity = intensity;
    }

    // Used by ScreenShakeManager.
    public Vector2 screenshakeDisplacement
    {
        // Returns zero once stopped, so a stale displacement is never read.
        get { return _isShaking ? _screenshakeDisplacement : Vector2.zero; }
    }

    // Properties to access underlying data members
    public float time { get { return _Time; } set { _Time = value; } }
    public float realIntensity { get { return _usedIntensity; } }
}
