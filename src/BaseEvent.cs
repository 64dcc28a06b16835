using System;
using UnityEngine;

/// <summary>
/// One event the EventManager can pick: a monster wave, a pause, ... An event offers itself to the
/// manager while it is enabled: OnEnable adds it to the EventSystem of its _type, OnDisable takes
/// it out again (an enabled event under a manager that has not started yet is offered to that
/// manager, which registers itself in its own Start).
///
/// Life cycle, driven by the EventSystem:
/// - CanUseEvent reads _minDifficulty, _maxDifficulty, _eventCooldown and _startInCooldown; the
///   pick is weighted by _probabilityWeight.
/// - BeginEvent(difficulty, leadTime) makes the event running. The event really starts (StartEvent
///   of the derived class, with _eventIsActive set) at once, or once leadTime seconds of
///   UpdateEvent have passed when music leads in.
/// - UpdateEvent(elapsedTime) is called every frame by the system while the event is its active
///   one; derived classes call the base first, then act while _eventIsActive.
/// - NotifyEventStarted() is called by a derived StartEvent once its event is under way and raises
///   EventStarted.
/// - FinishEvent() ends a running event (the derived class itself, or the system when it is reset):
///   _eventIsActive is cleared, a pending start or a pending Invoke("FinishEvent") is dropped, and
///   EventCompleted is raised once. Calling it on an event that is not running does nothing.
/// - GetDifficultyChange() is then added to the manager's difficulty (by default _deltaDifficulty),
///   and _freezeOnFinish freezes the events around the player.
/// </summary>
public abstract class BaseEvent : MonoBehaviour
{
    public EventSystemType _type;
    public float _probabilityWeight = 1.0f;
    public float _minDifficulty;
    public float _maxDifficulty = 1000.0f;
    /// <summary>
    /// Rolls of its system (one each time the system's timer runs out) after being picked during
    /// which the event cannot be picked again: with 2, picked at roll 5, it can be picked at roll 8.
    /// </summary>
    public int _eventCooldown;
    public bool _startInCooldown;
    /// <summary>
    /// Added to the manager's difficulty when the event completes.
    /// </summary>
    public float _deltaDifficulty;
    public bool _freezeOnFinish;

    public ActionDelegate<Action<BaseEvent>> EventStarted = new ActionDelegate<Action<BaseEvent>>();
    public ActionDelegate<Action<BaseEvent>> EventCompleted = new ActionDelegate<Action<BaseEvent>>();

    /// <summary>
    /// The manager this event is offered to; null while the event is not registered.
    /// </summary>
    protected EventManager _manager;
    /// <summary>
    /// True from the real start of the event (after the lead time) until it finishes.
    /// </summary>
    protected bool _eventIsActive;

    private bool _eventIsRunning;
    private bool _startPending;
    private float _leadTimer;
    private float _startDifficulty;

    private void OnEnable()
    {
        EventManager manager = GameUtil.EventManager;
        if (manager == null)
        {
            manager = GetComponentInParent<EventManager>();
        }
        if (manager != null)
        {
            _manager = manager;
            _manager.AddEvent(this);
        }
    }

    private void OnDisable()
    {
        if (_manager != null)
        {
            _manager.RemoveEvent(this);
        }
        _manager = null;
    }

    /// <summary>
    /// Called by the EventSystem when it picks this event. With a lead time above zero the start
    /// waits for that many seconds of UpdateEvent.
    /// </summary>
    public void BeginEvent(float difficulty, float leadTime)
    {
        _eventIsRunning = true;
        _eventIsActive = false;
        _startDifficulty = difficulty;
        if (leadTime > 0)
        {
            _startPending = true;
            _leadTimer = leadTime;
        }
        else
        {
            _startPending = false;
            _leadTimer = 0.0f;
            StartActiveEvent();
        }
    }

    private void StartActiveEvent()
    {
        _startPending = false;
        _eventIsActive = true;
        StartEvent(_startDifficulty);
    }

    /// <summary>
    /// Starts the event itself; may call FinishEvent at once when it cannot run.
    /// </summary>
    protected abstract void StartEvent(float difficulty);

    public virtual void UpdateEvent(float elapsedTime)
    {
        if (_startPending)
        {
            _leadTimer -= elapsedTime;
            if (_leadTimer <= 0)
            {
                StartActiveEvent();
            }
        }
    }

    protected void NotifyEventStarted()
    {
        EventStarted.Invoke(this);
    }

    public virtual void FinishEvent()
    {
        if (!_eventIsRunning)
        {
            return;
        }
        _eventIsRunning = false;
        _eventIsActive = false;
        _startPending = false;
        _leadTimer = 0.0f;
        CancelInvoke("FinishEvent");
        EventCompleted.Invoke(this);
    }

    public virtual float GetDifficultyChange()
    {
        return _deltaDifficulty;
    }

    /// <summary>
    /// Interactive events start the system's music and stop the other listed event types while
    /// they run.
    /// </summary>
    public virtual bool IsEventInteractive()
    {
        return true;
    }

    public virtual bool IsEliteEvent()
    {
        return false;
    }
}
