using UnityEngine;

/// <summary>
/// A timed buff, kept as a child of the BuffManager (the inactive children are the locked buffs).
/// StartBuff runs it for _time seconds, or until StopBuff when _time is not positive. While it
/// runs, the objects in _enableWhileActive are active (the PoisonBuff, ChainLightningBuff,
/// CorpseExplosionBuff... they hold do the work; a PoisonBuff's poisonEnabled is on). The
/// BuffManager is told when it starts and stops.
///
/// As a UIWatchable it reports the seconds left: once when it starts, each frame while it counts
/// down and a last time with 0 when it stops, so a UIBuff icon follows it and then closes.
/// Starting a running buff only brings its time back to _time.
/// </summary>
public class BaseBuff : UIWatchable
{
    public BuffType _type;
    public float _time = 10f;
    public int _spriteId;
    public int _offSpriteId;
    public GameObject[] _enableWhileActive;

    bool _isRunning;
    float _timeLeft;

    public void StartBuff()
    {
        float previousTimeLeft = _timeLeft;
        _timeLeft = _time;

        if (_isRunning)
        {
            NotifyValueChanged(_timeLeft - previousTimeLeft, _timeLeft);
            return;
        }

        _isRunning = true;
        SetEffectsActive(true);

        NotifyMaxValueChanged(GetMaxValue());
        if (GameUtil.BuffManager != null)
        {
            GameUtil.BuffManager.NotifyBuffStarted(this);
        }
        NotifyValueChanged(_timeLeft - previousTimeLeft, _timeLeft);
    }

    /// <summary>
    /// Does nothing when the buff is not running.
    /// </summary>
    public void StopBuff()
    {
        if (!_isRunning)
        {
            return;
        }

        _isRunning = false;
        float previousTimeLeft = _timeLeft;
        _timeLeft = 0f;
        SetEffectsActive(false);

        NotifyValueChanged(-previousTimeLeft, 0f);
        if (GameUtil.BuffManager != null)
        {
            GameUtil.BuffManager.NotifyBuffStopped(this);
        }
    }

    void Update()
    {
        // A buff with no positive time runs until stopped.
        if (!_isRunning || _time <= 0f)
        {
            return;
        }

        float previousTimeLeft = _timeLeft;
        _timeLeft = Mathf.Max(0f, _timeLeft - Time.deltaTime);

        if (_timeLeft <= 0f)
        {
            _timeLeft = previousTimeLeft;
            StopBuff();
        }
        else
        {
            NotifyValueChanged(_timeLeft - previousTimeLeft, _timeLeft);
        }
    }

    void SetEffectsActive(bool active)
    {
        if (_enableWhileActive != null)
        {
            for (int i = 0; i < _enableWhileActive.Length; i++)
            {
                if (_enableWhileActive[i] != null)
                {
                    _enableWhileActive[i].SetActive(active);
                    PoisonBuff poison = _enableWhileActive[i].GetComponent<PoisonBuff>();
                    if (poison != null) poison.poisonEnabled = active;
                }
            }
        }
    }

    /// <summary>
    /// The share of _time left; a buff with no positive time reads full while it runs.
    /// </summary>
    public override float GetProgress()
    {
        if (_time <= 0f)
        {
            return _isRunning ? 1f : 0f;
        }
        return _timeLeft / _time;
    }

    public override float GetMaxValue()
    {
        return _time;
    }
}
