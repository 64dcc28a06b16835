/*
 * Shows the name, health and shield of the pawn most recently damaged by the player or by any pawn
 * added through AddDamageSource. Awake publishes this instance through GameUtil. Start subscribes
 * to the player's DealtDamage and to the level loader's LeavingLevel event, which points the bar
 * back at the player pawn. Each accepted hit restarts a timer that fades the bar after _activeTime
 * seconds.
 */
using UnityEngine;

public class TargetDynamicHealthBar : MonoBehaviour
{
	void Awake()
	{
		GameUtil.dynamicHealthBar = this;
	}

	// Use this for initialization
	void Start()
	{
		GameUtil.PlayerPawn.DealtDamage += PlayerDealtDamage;
		LevelLoader.GetInstance().LeavingLevel += ClearTargetPawn;
	}

	public TMPro.TMP_Text _monsterName;

	public UIBar _healthBar;
	public UIBar _shieldBar;

	public GameObject _activationSequence;
	public GameObject _deactivationSequence;

	public float _lastHitTime;
	public float _activeTime = 5;

	bool _isActive;

	public void AddDamageSource(Pawn pawn)
	{
		pawn.DealtDamage += PlayerDealtDamage;
	}

	void ClearTargetPawn()
	{
		_healthBar.ChangeWatchable(GameUtil.PlayerPawn);
	}

	void PlayerDealtDamage(DamageDefine damageDefine, Pawn target)
	{
		// Hits on pawns that are already dead are ignored.
		if (target.health > 0)
		{
			UpdateHealthBar(target);
		}
	}


	void FadeHealthBar()
	{
		_isActive = false;

		_activationSequence.SetActive(false);
		_deactivationSequence.SetActive(true);
	}

	void UpdateHealthBar(Pawn hitPawn)
	{
		// After a level reload, timeSinceLevelLoad restarts, so a hit time left from the previous
		// level would be in the future and is reset.
		if (_lastHitTime > Time.timeSinceLevelLoad)
		{
			_lastHitTime = 0;
		}

		if (hitPawn != null && hitPawn._canShowOnUI)
		{
			// The bar switches targets if nothing is watched, the same pawn is hit, more than 0.3
			// seconds have passed, or the new pawn is over twice as tough. For example, hitting a
			// 250 pawn within 0.2 seconds while watching a 100 pawn gives 2.5 and switches.
			if (_healthBar._uiWatchable == null || _healthBar._uiWatchable == hitPawn ||
				Time.timeSinceLevelLoad - _lastHitTime > 0.3f ||
				hitPawn.maxHealthAndShield / (_healthBar._uiWatchable as Pawn).maxHealthAndShield > 2)
			{
				if (!_healthBar.gameObject.activeSelf)
				{
					_healthBar.gameObject.SetActive(true);
				}

				if (hitPawn != _healthBar._uiWatchable)
				{
					_monsterName.text = GameUtil.LocalizeText(hitPawn._uiType) + " " + GameUtil.LocalizeText(hitPawn._uiName);

					_healthBar.ChangeWatchable(hitPawn);
					if (hitPawn._shield != null)
					{
						_shieldBar.ChangeWatchable(hitPawn._shield);
					}
				}

				if (hitPawn._shield != null && hitPawn.health > 0 && hitPawn._shield.gameObject.activeInHierarchy && hitPawn._shield.effectiveHealthIncrease > 0)
				{
					_shieldBar.gameObject.SetActive(true);
				}
				else
				{
					_shieldBar.gameObject.SetActive(false);
				}
				// The activation sequence plays only when the bar was hidden.
				if (!_isActive)
				{
					_deactivationSequence.SetActive(false);
					_activationSequence.SetActive(true);
					_isActive = true;
				}

				// Cancelling first means each accepted hit restarts the fade countdown.
				CancelInvoke();
				Invoke("FadeHealthBar", _activeTime);

				_lastHitTime = Time.timeSinceLevelLoad;

				if (hitPawn.health <= 0)
				{
					ClearTargetPawn();
				}
			}
		}
	}
}
