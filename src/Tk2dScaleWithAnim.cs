/*
 * Every frame, resets local scale to one and then applies the scale of each pair whose animation
 * name is a prefix of the animator's current clip name.
 */
using UnityEngine;

public class Tk2dScaleWithAnim : MonoBehaviour
{
    public tk2dSpriteAnimator _animator;
    public AnimationScalePair[] _animationScales;

    private void Start()
    {
    }

    private void Update()
    {
        transform.localScale = Vector3.one;

        foreach (var pair in _animationScales)
        {

            // Uses a prefix match; when several pairs match, the last one in the array wins.
            if (_animator.CurrentClip.name.StartsWith(pair.animation))
            {
                // z stays 1 from the reset above.
                transform.localScale = new Vector3(pair.scale.x, pair.scale.y, transform.localScale.z);
            }

        }
    }

    [System.Serializable]
    public class AnimationScalePair
    {
        public string animation;
        public Vector2 scale = Vector2.one;
    }

}
