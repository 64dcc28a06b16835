using UnityEngine;

/// <summary>
/// Disables the animation of a tk2dSpriteAnimation when the object attached to it isn't visible in the screen
/// </summary>
public class DisableAnimationWhenInvisible : MonoBehaviour 
{
    public tk2dSpriteAnimator _animator;

    void OnBecameVisible()
    {
        // Animation runs only while a renderer on this object is visible.
        _animator.enabled = true;
    }

    void OnBecameInvisible()
    {
        _animator.enabled = false;
    }
}
