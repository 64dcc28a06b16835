/*
 * Polls each frame for the ThirdEye button and, when enough energy is available and no cooldown is
 * running, spends _energyCost, starts a cooldown of _cooldown seconds and activates every object
 * in _objectsToToggle.
 */
using UnityEngine;
using Rewired;

public class PlayerScanningAction : MonoBehaviour
{
	public float _energyCost = 10f;
	public float _cooldown = .5f;
	public GameObject[] _objectsToToggle;

	protected bool _isOnCooldown = false;

	public void StartCooldown()
	{
		_isOnCooldown = true;
		// Cancelling first makes a second call restart the timer instead of queueing two
		// completions.
		CancelInvoke("CooldownComplete");
		Invoke("CooldownComplete", _cooldown);
	}

	public void CooldownComplete()
	{
		CancelInvoke("CooldownComplete");
		_isOnCooldown = false;
	}

	public bool isOnCooldown
	{
		get
		{
			return _isOnCooldown;
		}
	}

	public bool canExecute()
	{
		return GameUtil.Input.GetButtonDown("ThirdEye", false, false) && GameUtil.EnergyManager.HasEnoughEnergy(_energyCost) && !_isOnCooldown;
	}

	private void executeScan()
	{
		if (canExecute())
		{
			StartCooldown();

			GameUtil.EnergyManager.energy -= _energyCost;

			foreach (GameObject o in _objectsToToggle)
			{
				o.SetActive(true);
			}
		}
	}

	void Update()
	{
		executeScan();
	}
}
