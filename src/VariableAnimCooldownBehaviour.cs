/*
 * Starts the cooldown behaviour with the alternative animation when the required object is
 * assigned and active in the hierarchy, and with the default animation otherwise.
 */
using UnityEngine;

public class VariableAnimCooldownBehaviour : CooldownBehaviour
{
	public string _defaultAnim;
	public string _alternativeAnim;
	public GameObject _alternativeRequireEnabled;

	protected override void InitiateInternal()
	{
		this._animationName = this._alternativeRequireEnabled != null && this._alternativeRequireEnabled.activeInHierarchy ? this._alternativeAnim : this._defaultAnim;

		base.InitiateInternal();
	}
}
