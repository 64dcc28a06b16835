/*
 * Plays a named animation when the linked pawn's health first drops to zero or below, checked on
 * each ValueChanged event. A positive health change after death clears the dead flag, so a later
 * death plays the animation again. Enabling the component also clears the flag.
 */
using UnityEngine;

public class Tk2dPlayAnimationOnPawnDeath : MonoBehaviour
{
    public Pawn _pawn;
    public tk2dSpriteAnimator _animator;
    public string _animationName;
    bool _isPawnDead = false;

    void OnEnable()
    {
        _isPawnDead = false;
    }

    private void Start()
    {
        if (_pawn != null)
        {
            _pawn.ValueChanged += HealthChanged;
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
            if (_animator != null)
            {
                _animator.Play(_animationName);
            }
            _isPawnDead = true;
        }
        else if (_isPawnDead && healthChange > 0)
        {
            _isPawnDead = false;
        }
    }
}
