/*
 * Passes on only the rightward part of the horizontal input and reports every button as not
 * pressed, so the character can only walk right.
 */
using UnityEngine;


public class IntroPlayerController : PlayerController
{
    public override Vector2 GetInputDirection()
    {
        // Input (-0.7, 0.5) becomes (0, 0) and (0.6, 0.5) becomes (0.6, 0).
        return new Vector2(Mathf.Max(base.GetInputDirection().x, 0f), 0);
    }

    public override bool GetButtonDown(string inputType)
    {
        return false;
    }
    public override bool GetButton(string inputType)
    {
        return false;
    }
    public override bool GetButtonUp(string inputType)
    {
        return false;
    }
}
