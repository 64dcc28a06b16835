/*
 * Each frame clips the sprite horizontally to the cooldown progress, so 0.5 shows the left half,
 * and shows the full color once progress reaches 1.
 */
using UnityEngine;

public class CooldownControlledClippedSprite : MonoBehaviour
{
	public tk2dClippedSprite _clippedSprite;
	public CooldownBehaviour _cooldownBehaviour;
	public Color _chargingColor;
	public Color _fullColor;

	void Update()
	{
		_clippedSprite.clipTopRight = new Vector2(_cooldownBehaviour.cooldownProgress, 1);

		if (_cooldownBehaviour.cooldownProgress < 1)
		{
			_clippedSprite.color = _chargingColor;
		}
		else
		{
			_clippedSprite.color = _fullColor;
		}
	}
}
