/// <summary>
/// Switch that changes active state when its colliders are triggered. It changes by
/// the flags in the linked objects (switch's changeStateAtSequenceEnds).
/// </summary>
public class CollisionSwitchWithSequence : CollisionSwitch
{
    /// <summary>
    /// Sequences whose completion publishes the pending state; when empty, ToggleSwitch publishes
    /// it at once.
    /// </summary>
    public SequentiableBehaviour[] _changeStateAtSequenceEnds;

    /// <summary>
    /// Last state requested by ToggleSwitch; only ChangeSwitchState copies it into _isActive.
    /// </summary>
    private bool _effectiveSwitchState;
    private bool _canBeActivated = true;

    protected override void Start()
    {
        base.Start();

        // Subscribed here and removed in OnDestroy, so every completion of any linked behaviour
        // calls ChangeSwitchState.
        foreach (SequentiableBehaviour changeStateAtSequenceEnd in _changeStateAtSequenceEnds)
        {
            changeStateAtSequenceEnd.SequenceCompleted += HandleSequentiableBehaviourCompleted;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        foreach (SequentiableBehaviour changeStateAtSequenceEnd in _changeStateAtSequenceEnds)
        {
            changeStateAtSequenceEnd.SequenceCompleted -= HandleSequentiableBehaviourCompleted;
        }
    }

    protected override void TryToggleSwitch(UnityEngine.Collider2D collider)
    {
        if (_canBeActivated)
        {
            base.TryToggleSwitch(collider);
        }
    }

    /// <summary>
    /// TurnOn or TurnOff runs immediately, but _isActive and the change notification wait for a
    /// linked sequence to complete unless none are linked.
    /// </summary>
    public override void ToggleSwitch(bool isOn)
    {
        if (isOn)
        {
            TurnOn();
        }
        else
        {
            TurnOff();
        }

        _effectiveSwitchState = isOn;

        if (_changeStateAtSequenceEnds.Length == 0)
        {
            ChangeSwitchState();
        }

        // While a child PlaySequence exists, hits are ignored until it completes;
        // HandleSequenceComplete then unsubscribes and re-arms the switch.
        PlaySequence playSequence = GetComponentInChildren<PlaySequence>();

        if (playSequence != null)
        {
            _canBeActivated = false;
            playSequence.SequenceCompleted += HandleSequenceComplete;
        }
    }

    private void HandleSequenceComplete(PlaySequence playSequence)
    {
        playSequence.SequenceCompleted -= HandleSequenceComplete;
        _canBeActivated = true;
    }

    private void HandleSequentiableBehaviourCompleted(SequentiableBehaviour sequentiableBehaviour)
    {
        ChangeSwitchState();
    }

    /// <summary>
    /// Notifies only on a real change, so a completion that repeats the current state stays silent.
    /// </summary>
    private void ChangeSwitchState()
    {
        if (_isActive != _effectiveSwitchState)
        {
            _isActive = _effectiveSwitchState;
            NotifySwitchChanged();
        }
    }
}
