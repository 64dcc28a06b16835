/*
 * Plays a tk2d sprite animation on enable and ends the sequence when it finishes or starts
 * looping. Clips that play once end through the AnimationCompleted event, which is attached in
 * OnEnable and removed on completion or on disable. Loop clips end on the first Update, and
 * LoopSection clips end once the frame reaches the loop start. _hasEnded, set by the EndSequence
 * override, stops Update from ending the sequence again.
 */
using UnityEngine;

public class tk2dAnimationSequence : SequentiableBehaviour
{
    public tk2dSpriteAnimator _animator;
    public string _animationName;
    private bool _isListening;
    private bool _hasEnded;

    private void OnEnable()
    {
        if (_animationName != string.Empty && _animationName != string.Empty)
        {
            // Without a name, the current clip restarts from frame 0.
            _animator.PlayFromFrame(_animationName, 0);
        }
        else
        {
            _animator.PlayFromFrame(0);
        }

        _hasEnded = false;
        if (_animator.CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once)
        {
            _animator.AnimationCompleted += AnimationCompletedDelegate;
            _isListening = true;
        }
    }

    private void OnDisable()
    {
        if (_isListening)
        {
            _animator.AnimationCompleted -= AnimationCompletedDelegate;
            _isListening = false;
        }
    }

    private void Update()
    {
        // For wrap modes other than Once, Loop and LoopSection, neither path calls EndSequence.
        if (!_hasEnded && ((_animator.CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.LoopSection && _animator.CurrentFrame >= _animator.CurrentClip.loopStart) || _animator.CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop))
        {
            EndSequence();
        }
    }

    private void AnimationCompletedDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        // Detaches at once, so the handler runs only one time per enable.
        _animator.AnimationCompleted -= AnimationCompletedDelegate;
        _isListening = false;
        EndSequence();
    }

    protected override void EndSequence()
    {
        _hasEnded = true;
        base.EndSequence();
    }
}
