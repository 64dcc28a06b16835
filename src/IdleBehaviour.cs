/*
 * Idle behaviour that can open with a transition clip chosen from the previous behaviour's
 * animation, then falls back to its default animation. The default name is saved in Awake so each
 * initiation can restore it.
 */
using UnityEngine;
using System.Collections.Generic;

public class IdleBehaviour : BaseBehaviour {
    /* Unity Editor Memebers */
    [System.Serializable]
    public class TransitionAnimation {
        public string transitionAnimationName;
        public List<string> fromAnimationNames = new List<string>();
    }
    public List<TransitionAnimation> _transtionAnimations = new List<TransitionAnimation>();

    /* Datas */
    protected string _defaultAnimationName;

    protected bool _isTransitionAnim = false;

    protected override void Awake() {
        _defaultAnimationName = _animationName;
        base.Awake();
    }

    protected override void InitiateInternal() {
        TransitionAnimation transAnim = null;
        // First match wins: entries are scanned in list order and both loops stop once one is
        // found, so if two entries list the same name, the earlier one's clip plays.
        if (_manager._lastBehaviour != null && _transtionAnimations.Count > 0) {
            for (int i = 0; i < _transtionAnimations.Count && transAnim == null; i++)
            {
                for (int j = 0; j < _transtionAnimations[i].fromAnimationNames.Count && transAnim == null; j++)
                {
                    if (_transtionAnimations[i].fromAnimationNames[j] == _manager._lastBehaviour._animationName)
                        transAnim = _transtionAnimations[i];
                }
            }
        }

        // No previous behaviour or no match plays the default clip.
        if (transAnim != null)
        {
            _animationName = transAnim.transitionAnimationName;
            _isTransitionAnim = true;
        } else {
            _animationName = _defaultAnimationName;
            _isTransitionAnim = false;
        }
    }

    protected override void AnimationComplete()
    {
        // A finished transition clip only switches to the default clip; only a finished default
        // clip reaches base completion.
        if (!_isTransitionAnim) {
            base.AnimationComplete();
        } else {
            _isTransitionAnim = false;
            _animationName = _defaultAnimationName;
        }
    }
}
