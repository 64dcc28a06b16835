/*
 * Supplies only the magnet range multiplier as description text.
 */
using UnityEngine;

public class MagnetDescription : IUIperkDescription {

	public float _magnetRangeMultiplier;

	public override string GetDescriptionValue ()
	{
		return _magnetRangeMultiplier.ToString();
	}
}
