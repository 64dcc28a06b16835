/*
 * Overrides the color combination so the new color only scales alpha, by the average of its red,
 * green and blue.
 */
using UnityEngine;

public class Tk2dColorSwapColorManager : Tk2dColorManager
{
	public override Color ModifyColor(Color oldColor, Color color)
	{
		return oldColor * new Color(1f, 1f, 1f, (color.r + color.g + color.b) / 3f);
	}
}
