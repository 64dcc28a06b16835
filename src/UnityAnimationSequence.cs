/*
 * Plays a named legacy Animation clip on the first Update after each enable. It ends the sequence
 * on a later frame once the Animation component reports that it is no longer playing.
 */
using UnityEngine;

public class UnityAnimationSequence : SequentiableBehaviour
{
    public GameObject _animatedObject;
    public string _animationName;
    private bool _hasJustStarted;

    private void OnEnable()
    {
        _hasJustStarted = true;
    }

    private void Update()
    {
        if (_hasJustStarted)
        {
            _animatedObject.GetComponent<Animation>().Play(_animationName);
            // Clearing the flag makes the next frame check isPlaying instead of restarting the
            // clip.
            _hasJustStarted = false;
        }
        else if (!_animatedObject.GetComponent<Animation>().isPlaying)
        {
            EndSequence();
        }
    }
}
