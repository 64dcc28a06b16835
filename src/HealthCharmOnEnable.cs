/*
 * While enabled, turns on the currency manager's health-charm drop and sets its odds. Disabling
 * turns it off.
 */
using UnityEngine;

public class HealthCharmOnEnable : IUIperkDescription {
	[Tooltip("Chances of converting shards to an healthglobe (%)")]
	[Range(0, 100)]
	public float _healthGlobeDropChance = 20;

	void OnEnable () {
		GameUtil.CurrencyManager.healthCharmActive = true;
		// The percentage is stored as a fraction: 20 becomes 0.2.
		GameUtil.CurrencyManager.healthCharmOdd = _healthGlobeDropChance/100;
	}

	void OnDisable () {
		GameUtil.CurrencyManager.healthCharmActive = false;
		GameUtil.CurrencyManager.healthCharmOdd = 20;
	}

	public override string GetDescriptionValue ()
	{
		return _healthGlobeDropChance.ToString ();
	}
}
