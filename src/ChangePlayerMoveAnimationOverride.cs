/*
 * Applies one move-animation override while this component is enabled and a different one when it
 * is disabled. Both overrides replace the same source animation, so toggling the GameObject
 * switches between them.
 */
using UnityEngine;


public class ChangePlayerMoveAnimationOverride : MonoBehaviour
{
    public PlayerMoveBehaviour _moveBehaviour;
    public string _fromAnimation;
    public string _animationOverrideEnabled;
    public string _animationOverrideDisabled;


    void OnEnable()
    {
        this._moveBehaviour.ChangeAnimationOverride(_fromAnimation, _animationOverrideEnabled);
    }

    void OnDisable()
    {
        this._moveBehaviour.ChangeAnimationOverride(_fromAnimation, _animationOverrideDisabled);
    }
}
