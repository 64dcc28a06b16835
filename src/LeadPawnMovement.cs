/// <summary>
/// Caches the followed target's Pawn once in Awake and, while enabled, subscribes to its
/// Reinitialize event to snap onto the closest target's position; with no Pawn found, no event is
/// hooked.
/// </summary>
public class LeadPawnMovement : LeadObjectMovement
{
    Pawn _pawn;

    void Awake()
    {
        _pawn = _followObject.GetClosestTarget(transform).GetComponentInChildren<Pawn>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (_pawn)
        {
            _pawn.Reinitialize += Reinitialize;
        }
    }

    private void OnDisable()
    {
        if (_pawn)
        {
            _pawn.Reinitialize -= Reinitialize;
        }
    }

    private void Reinitialize()
    {
        transform.position = _followObject.GetClosestTarget(transform).transform.position;
    }
}
