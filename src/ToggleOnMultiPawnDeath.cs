using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Toggles the objects once, after every found pawn target has reported health at or below zero.
/// </summary>
public class ToggleOnMultiPawnDeath : MonoBehaviour
{
    public List<ObjectTarget> _pawnTargets;
    public List<GameObject> _objects;
    public bool _toggleOn = true;

    int _pawnCounter;
    bool _enabledOnce;

    private void Start()
    {
        _pawnCounter = 0;
        if (_pawnTargets.Count > 0)
        {
            foreach (var target in _pawnTargets)
            {
                var pawn = target.GetTarget().GetComponentInChildren<Pawn>();
                if (pawn != null)
                {
                    // Only targets that hold a Pawn are counted, so targets without one never hold
                    // back the toggle.
                    _pawnCounter++;
                    pawn.ValueChanged += HealthChanged;
                }
            }
        }
    }

    private void OnDestroy()
    {
        if (_pawnTargets.Count > 0)
        {
            foreach (var target in _pawnTargets)
            {
                var pawn = target.GetTarget().GetComponentInChildren<Pawn>();
                if (pawn != null)
                {
                    pawn.ValueChanged -= HealthChanged;
                }
            }
        }
    }

    void Update()
    {
        // With no pawns found the counter is already zero, so the objects toggle on the first
        // frame.
        if (_pawnCounter <= 0 && !_enabledOnce && _pawnTargets != null)
        {
            _enabledOnce = true;
            foreach (var elem in _objects)
            {
                elem.SetActive(_toggleOn);
            }
        }
    }

    void HealthChanged(float healthChange, float newHealth)
    {
        // The counter drops on every change that leaves health at or below zero; Pawn.health
        // raises no change while health stays at zero, so a pawn hit again while dead is not
        // counted again.
        if (newHealth <= 0)
        {
            _pawnCounter--;
        }
    }
}
