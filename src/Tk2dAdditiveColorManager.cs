/*
 * Adds the new color to the old one channel by channel, alpha included, without clamping.
 */
using UnityEngine;

public class Tk2dAdditiveColorManager : Tk2dColorManager
{
    public override Color ModifyColor(Color oldColor, Color color)
    {
        return oldColor + color;
    }
}
