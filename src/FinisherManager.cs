/*
 * Tracks a finisher charge counter for one pawn that goes up when the pawn hits others or their
 * shields, goes down when it is damaged or stays idle, and allows a finisher only when the counter
 * is full. Upgrades from the shared UpgradeManager set the maximum and switch damage loss and crit
 * doubling on or off. Changes go through the counter property, which clamps and notifies
 * UIWatchable listeners. A test flag swaps the counter for energy spending. The class also
 * reparents registered FX transforms to or from a holder object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FinisherManager : UIWatchable
{
	public bool _lockCounterWhenFull;

	public bool _testUseEnergyInstead;
	
	[SerializeField]
	private int _maxCounter = 10;
	public float _counterDecreaseDelay = 4f;
	public float _counterDecreaseTime = 1f;
	public Pawn _pawn;
	private int _counter;
	/// <summary>
	/// Time of the last counted hit. It is used both for the gain cooldown and as the starting
	/// point of idle decay.
	/// </summary>
	private float _lastRecordedHit;
	private float _lastRecoredDamageReceived;
	public float _counterGainMinTimeElapsed = 0.15f;
	public float _counterLossMinTimeElapsed = 0.15f;
	public string _localizedKey = "INSERT_KEY_HERE";

	public GameObject _attachedFXsHolder;

	private bool _loseCounterWhenTakingDamage;
	private bool _doubleChargeGainOnCrit;
	/// <summary>
	/// True only once Start has subscribed, so OnDestroy does not try to unsubscribe a handler that
	/// was never added.
	/// </summary>
	private bool _registeredUpgradeChanged;

	public ActionDelegate<System.Action> FinisherTriggered = new ActionDelegate<System.Action>();

	public List<DamageType> _ignoreDamageType = new List<DamageType>();

	public List<Transform> _registeredFX = new List<Transform>();

	void Awake()
	{
		_counter = 0;
		_pawn.RealDealtDamage += this.PawnDealtDamage;
		_pawn.ShieldDealtDamage += this.ShieldDealtDamage;
		_pawn.Damaged += this.Damaged;
        _pawn.Reinitialize += EmptyFinisherBar;
	}

	void Start()
	{
		GameUtil.UpgradeManager.OnUpgradeChanged += OnUpgradeManagerChanged;
		_registeredUpgradeChanged = true;
		OnUpgradeManagerChanged();
	}

	void OnDestroy()
	{
		if (_registeredUpgradeChanged)
		{
			GameUtil.UpgradeManager.OnUpgradeChanged -= OnUpgradeManagerChanged;
		}
		_pawn.RealDealtDamage -= this.PawnDealtDamage;
		_pawn.ShieldDealtDamage -= this.ShieldDealtDamage;
		_pawn.Damaged -= this.Damaged;
        _pawn.Reinitialize -= EmptyFinisherBar;
	}

	private void OnUpgradeManagerChanged()
	{
		// The upgrade value is cast to int, so a fractional value is truncated.
		maxCounter = (int)GameUtil.UpgradeManager.GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_M_FINISHER_CHARGES);
		_loseCounterWhenTakingDamage = GameUtil.UpgradeManager.GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_NO_FINISHER_CHARGE_LOSS_ON_DAMAGE) == 0;
		_doubleChargeGainOnCrit = GameUtil.UpgradeManager.GetUpgradeValue(UpgradeData.UpgradeType.UPGRADE_L_CRIT_DOUBLE_FINISHER_CHARGE) != 0;
	}

    private void EmptyFinisherBar()
    {
        this.counter = 0;
    }

	public void PawnDealtDamage(float realDamage, DamageDefine damageDefine, Pawn pawnDamaged, bool wasAlreadyDead)
	{
		if (!wasAlreadyDead && Time.time - _lastRecordedHit > _counterGainMinTimeElapsed)
		{
			// A hit is ignored when its damage type contains every bit of any ignored type.
			for (int i = 0; i < _ignoreDamageType.Count; i++)
			{
				if ((damageDefine.type & _ignoreDamageType[i]) == _ignoreDamageType[i])
				{
					return;
				}
			}

			if (realDamage > 0)
			{
				counter++;
				if (_doubleChargeGainOnCrit && damageDefine.IsDamageType(DamageType.CRITICAL))
				{
					counter++;
				}
				_lastRecordedHit = Time.time;
			}
		}
	}

	/// <summary>
	/// Shares the gain cooldown with dealt damage, so a hit that damages both the shield and the
	/// pawn within the cooldown gains only once.
	/// </summary>
	private void ShieldDealtDamage(float shieldDamage, PawnShield.ShieldResult shieldResult, DamageDefine damageDefine, Pawn pawnDamaged)
	{
		if (Time.time - _lastRecordedHit > _counterGainMinTimeElapsed)
		{
			for (int i = 0; i < _ignoreDamageType.Count; i++)
			{
				if ((damageDefine.type & _ignoreDamageType[i]) == _ignoreDamageType[i])
				{
					return;
				}
			}

			if (shieldDamage > 0)
			{
				counter++;
				if (_doubleChargeGainOnCrit && damageDefine.IsDamageType(DamageType.CRITICAL))
				{
					counter++;
				}
				_lastRecordedHit = Time.time;
			}
		}

	}

	public void Damaged(DamageDefine damageDefine)
	{
		if (_loseCounterWhenTakingDamage && damageDefine.damage > 0 && Time.time - _lastRecoredDamageReceived > _counterLossMinTimeElapsed)
		{
			_lastRecoredDamageReceived = Time.time;
			if (!_lockCounterWhenFull || counter != _maxCounter)
			{
				counter--;
			}
		}
	}

	void FixedUpdate()
	{
		// Idle decay only runs while damage loss is enabled. Advancing the hit time by one step
		// spaces later losses: with delay 4 and step 1, a last hit at 10 loses one charge after
		// 15, then after 16, and so on.
		if (_loseCounterWhenTakingDamage && counter > 0 && Time.time - _lastRecordedHit > _counterDecreaseDelay + _counterDecreaseTime)
		{
			if (!_lockCounterWhenFull || counter != _maxCounter)
			{
				counter--;
			}
			_lastRecordedHit += _counterDecreaseTime;
		}
	}

	public bool CanTriggerFinisher()
	{
		if(_testUseEnergyInstead && GameUtil.EnergyManager.energy > 0)
		{
			return true;
		}
		if(counter == _maxCounter)
		{
			return true;
		}
		GameUtil.DynamicTextManager.DisplayText(GameUtil.LocalizeText(_localizedKey), 1f, false);
		return false;
	}

	public void TriggerFinisher()
	{
		if(_testUseEnergyInstead)
		{
			GameUtil.EnergyManager.energy--;
			ActionDelegateOverride.Invoke(FinisherTriggered);
			return;
		}
		counter = 0;
		// Resets the hit time so idle decay restarts from the finisher.
		_lastRecordedHit = Time.time;
		ActionDelegateOverride.Invoke(FinisherTriggered);
	}

	//Being attached to player fx is to test
	public void AttachFxToPlayer()
	{
		UpdateRegisteredFx();
		foreach (var fx in _registeredFX)
		{
			fx.parent = _attachedFXsHolder.transform;
		}
	}

	public void DetachFxFromPlayer()
	{
		UpdateRegisteredFx();
		foreach (var fx in _registeredFX)
		{
			fx.parent = null;
		}
	}

	/// <summary>
	/// Adds the holder's current children and drops destroyed entries. Detached FX stay in the list
	/// and can be attached again later.
	/// </summary>
	private void UpdateRegisteredFx()
	{
		foreach (Transform fx in _attachedFXsHolder.transform)
		{
			if (!_registeredFX.Contains(fx))
			{
				_registeredFX.Add(fx);
			}
		}
		_registeredFX.RemoveAll(fx => fx == null);
	}

	public int counter
	{
		get
		{
			return _counter;
		}

		set
		{
			// While the energy test mode is on, writes are ignored and the counter stays as it is.
			if (!_testUseEnergyInstead)
			{
				int oldCounter = _counter;
				_counter = Mathf.Clamp(value, 0, _maxCounter);
				if (_counter != oldCounter)
				{
					NotifyValueChanged(_counter - oldCounter, _counter);
				}
			}
		}
	}

	public int maxCounter
	{
		get
		{
			return _maxCounter;
		}

		set
		{
			if (_maxCounter != value)
			{
				_maxCounter = value;
				NotifyMaxValueChanged(_maxCounter);
			}
		}
	}

	public override float GetProgress()
	{
		return ((float)_counter) / ((float)_maxCounter);
	}

	public override float GetMaxValue()
	{
		return _maxCounter;
	}
}
