/*
 * Sets each listed object to _toggleOn when the pawn found under _target first drops to zero
 * health or below. With _inverseWhenRevive set, it sets them to the opposite state when health
 * later rises. The pawn is looked up once in Start, and the handler is removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleOnPawnDeath : MonoBehaviour
{
    public ObjectTarget _target;
    public List<GameObject> _objects;
    public bool _toggleOn = true;
    public bool _inverseWhenRevive = false;
    Pawn _pawn;

    bool _isPawnDead = false;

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

    void HealthChanged(float healthChange, float newHealth)
    {
        if (!_isPawnDead && _pawn.health <= 0)
        {
            foreach (var elem in _objects)
            {
                elem.SetActive(_toggleOn);
            }
            _isPawnDead = true;
        }
        else if (_isPawnDead && healthChange > 0)
        {
            // Any positive change after death counts as a revive, even if health is still at or
            // below zero, and the next change with nonpositive health counts as a new death.
            if (_inverseWhenRevive)
            {
                foreach (var elem in _objects)
                {
                    elem.SetActive(!_toggleOn);
                }
            }
            _isPawnDead = false;
        }
    }
}
