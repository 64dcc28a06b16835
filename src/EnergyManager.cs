/*
 * Keeps an energy pool clamped to [0, max] that regenerates after a delay and is drained
 * continuously by the strongest registered drain. Every change goes through the energy property,
 * which restarts the regeneration delay on decreases, can floor the result, and tells UIWatchable
 * listeners the delta and the new value. FixedUpdate first advances regeneration, either smoothly
 * or one whole unit at a time, and then applies the drain.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnergyManager : UIWatchable 
{

	public bool _onlyDelayWhenEmpty;
	public bool _regainEveryUnit;

	/// <summary>
	/// Fractional regeneration saved up while regaining whole units. Example: rate 20 with a 0.02
	/// step adds 0.4 per step, so a unit is granted on the third step and 0.2 carries over.
	/// </summary>
	private float _energyBuffer;

	[SerializeField]
	private float _maxEnergy = 100f;
	public float _energyRegenRate = 20f;
	public float _energyRegenDelay = 4f;

	public bool _allowOverdraw = true;
	public bool _roundDownOnDecrease = true;


	private float _energy;
	private float _regenTimer;

	private float _effectiveDrain;

	private List<float> _energyDrains = new List<float>();

	private bool _freezeRegeneration;

	private void Awake()
	{
		this.energy = _maxEnergy;
		if(gameObject.tag == "EnergyManager")
		{
			GameUtil.EnergyManager = this;
		}
	}

	private void FixedUpdate()
	{
		if (!_freezeRegeneration)
		{
			if (_regenTimer >= _energyRegenDelay)
			{
				if (!_regainEveryUnit)
				{
					this.energy = Mathf.Clamp(_energy + _energyRegenRate * Time.deltaTime, 0, _maxEnergy);
				}
				else
				{
                    if (_energy != _maxEnergy)
                    {
                        _energyBuffer += _energyRegenRate * Time.deltaTime;
                    }
					// At most one unit is granted per step, so a very high rate is capped at one
					// unit per physics step.
					if (_energyBuffer >= 1)
					{
						_energyBuffer--;
						this.energy = Mathf.Clamp(_energy + 1, 0, _maxEnergy);
					}
				}
			}
			else
			{
				_regenTimer += Time.deltaTime;
			}
		}
		// Flooring is switched off around the continuous drain; otherwise every step would round
		// energy down to a whole number.
		bool roundDown = _roundDownOnDecrease;
		_roundDownOnDecrease = false;
		this.energy = Mathf.Clamp(_energy - _effectiveDrain * Time.deltaTime, 0, _maxEnergy);
		_roundDownOnDecrease = roundDown;
	}

	public bool HasEnoughEnergy(float energyCost)
	{
		bool EnergyQuotaIsSuperior = false;
		if (!_allowOverdraw)
		{
			EnergyQuotaIsSuperior = _energy >= energyCost;
		}
		else
		{
			// With overdraw, any positive energy allows the action even when the cost is larger;
			// the resulting value is then clamped to 0.
			EnergyQuotaIsSuperior = _energy > 0;
		}
		if(!EnergyQuotaIsSuperior && tag == "EnergyManager")
		{
			GameUtil.DynamicTextManager.DisplayText(GameUtil.LocalizeText("Global.OutOfEnergy"), 1f, false);
		}
		return EnergyQuotaIsSuperior;
	}

	public void StartRegenDelay()
	{
		_regenTimer = 0;
	}

	public void AddEnergyDrain(float drain)
	{
		_energyDrains.Add(drain);
		UpdateEffectiveDrain();
	}

	public void RemoveEnergyDrain(float drain)
	{
		_energyDrains.Remove(drain);
		UpdateEffectiveDrain();
	}

	/// <summary>
	/// Drains do not add up; only the largest applies. Example: drains of 5 and 8 give 8.
	/// RemoveEnergyDrain removes one matching value.
	/// </summary>
	private	void UpdateEffectiveDrain()
	{
		_effectiveDrain = 0;
		foreach (float drain in _energyDrains)
		{
			if(drain > _effectiveDrain)
			{
				_effectiveDrain = drain;
			}
		}
	}

	public float energy
	{
		get
		{
			return _energy;
		}

		set
		{
			if (value < _energy)
			{
				// When _onlyDelayWhenEmpty is set, only hitting zero restarts the delay.
				if ((!_onlyDelayWhenEmpty) || value <= 0)
				{
					_regenTimer = 0f;
				}
				// Flooring also discards buffered regeneration. Example: 57.6 minus 10 becomes 47.
				if (_roundDownOnDecrease)
				{
					_energyBuffer = 0;
					value = Mathf.Floor(value);
				}


			}
			float oldEnergy = _energy;
			_energy = Mathf.Clamp(value, 0, _maxEnergy);
			if (_energy != oldEnergy)
			{
				NotifyValueChanged(_energy - oldEnergy, _energy);
			}
		}
	}

	public float maxEnergy
	{
		get
		{
			return _maxEnergy;
		}

		set
		{
			if (_maxEnergy != value)
			{
				_maxEnergy = value;
				NotifyMaxValueChanged(_maxEnergy);
			}
		}
	}

	public bool freezeRegeneration
	{
		get
		{
			return _freezeRegeneration;
		}

		set
		{
			_freezeRegeneration = value;
		}
	}

	public override float GetProgress()
	{
		return _energy / _maxEnergy;
	}

	public override float GetMaxValue()
	{
		return _maxEnergy;
	}


}
