/*
 * Invokes the death event once, when the target pawn's health first reaches zero or below. If a
 * positive health change arrives afterwards, it invokes the revive event. _isPawnDead tracks which
 * state applies.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventOnPawnDeath : MonoBehaviour
{
    public ObjectTarget _target;
    public UnityEvent _onPawnDeath;
    public UnityEvent _onPawnRevive;
    private Pawn _pawn;
    private bool _isPawnDead;
    
    private void Start()
    {
        if (_target != null)
        {
        	_pawn = _target.GetTarget().GetComponentInChildren<Pawn>();
        	
        	if (_pawn != null)
        	{
        		_pawn.ValueChanged += HealthChanged;
        	}
        }
    }
    
    private void OnDestroy()
    {
    	if (_pawn != null)
		{
			_pawn.ValueChanged -= HealthChanged;
		}
    }
    
    private void HealthChanged(float healthChange, float newHealth)
    {
    	// The flag stops further changes while already dead from repeating the death event.
    	if (!_isPawnDead && _pawn.health <= 0)
    	{	
    		_onPawnDeath.Invoke();
    		_isPawnDead = true;
		}
		
		else if (_isPawnDead && healthChange > 0)
		{
			_onPawnRevive.Invoke();
			_isPawnDead = false;
		}
    }
}
