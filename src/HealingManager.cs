/*
 * Manages the player's heal items: a button press consumes one to restore health, or in shield
 * mode to refill every active player's regenerating shield. Pressing when nothing can be restored,
 * or with no items left, shows a message object instead. The item count is clamped and reported to
 * UIWatchable listeners, and each use briefly tints the player sprite.
 */
using UnityEngine;

public class HealingManager : UIWatchable
{
	[SerializeField]
	private int _nbHealItem;
	[SerializeField]
	private int _maxHealItems;
	[SerializeField]
	private float _healValue = 100f;
	/// <summary>
	/// Tint added to the player sprite on use and removed after _flashTime seconds.
	/// </summary>
	[SerializeField]
	private Color _flashColor = Color.green;

	[SerializeField]
	private float _flashTime = 0.4f;

	private tk2dBaseSprite _playerSprite;

	private BehaviourManager _playerBehaviourManager;

	/// <summary>
	/// The player's last behaviour must have at least this priority for the button to work.
	/// </summary>
	[SerializeField]
	private int _playerMinPriority = 10;

	[SerializeField]
	private GameObject _reenableWhenUsed;
	[SerializeField]
	private GameObject _outOfHealItemMessage;
	[SerializeField]
	private GameObject _maxHealthMessage;
	[SerializeField]
	private GameObject _maxShieldMessage;

	/// <summary>
	/// When true, items refill shields instead of health, scaled by _shiedValueModifer.
	/// </summary>
	private bool _useShiedValueInstead;

	private float _shiedValueModifer = 1f;

	public float healValue
	{
		get
		{
			return _healValue;
		}
		set
		{
            _healValue = value;
		}
	}

	public float shiedValueModifer
	{
		get
		{
			return _shiedValueModifer;
		}
		set
		{
			_shiedValueModifer = value;
		}
	}

	public bool useShiedValueInstead
	{
		get
		{
			return _useShiedValueInstead;
		}
		set
		{
			_useShiedValueInstead = value;
		}
	}

	public int nbHealItem
	{
		get
		{
			return _nbHealItem;
		}
		set
		{
			int oldHealItems = _nbHealItem;
			// Clamped to [0, _maxHealItems], and listeners are notified only when the value
			// actually changes.
			_nbHealItem = Mathf.Clamp(value, 0, _maxHealItems);
			if (oldHealItems != _nbHealItem)
			{
				NotifyValueChanged(_nbHealItem - oldHealItems, _nbHealItem);
			}
		}
	}

	public int maxHealItem
	{
		get
		{
			return _maxHealItems;
		}
		// Notifies on every write, even when the value is unchanged.
		set
		{
			_maxHealItems = value;
			NotifyMaxValueChanged(_maxHealItems);
		}
	}

	public override float GetProgress()
	{
		return ((float)_nbHealItem) / ((float)_maxHealItems);
	}

	public override float GetMaxValue()
	{
		return maxHealItem;
	}

	private void Awake()
	{
		GameUtil.HealingManager = this;
		_playerSprite = GameUtil.PlayerObject.GetComponentInChildren<tk2dSprite>();
		_playerBehaviourManager = GameUtil.PlayerObject.GetComponentInChildren<BehaviourManager>();
	}

	public void FixedUpdate()
	{
		// The button is read in FixedUpdate and requires a living player, a high enough behaviour
		// priority and enabled input.
		if(GameUtil.PlayerPawn != null && GameUtil.PlayerPawn.health > 0f && GameUtil.Input.GetButtonDown("UseHealItem") && _playerBehaviourManager._lastBehaviour._priority >= _playerMinPriority && GameUtil.Input.enabled)
		{
			ConsumeHealItem();
		}
	}

	public void ConsumeHealItem()
	{
		if (nbHealItem > 0)
		{
			if (!_useShiedValueInstead)
			{
				// An item is spent only when health is below maximum; the full heal value is added
				// even if it overshoots.
				if (GameUtil.PlayerPawn.health < GameUtil.PlayerPawn.maxHealth)
				{
					UseHealingItem();
					GameUtil.PlayerPawn.health += healValue;
				}
				else
				{
					// Switching the message off and on restarts it even when it is already
					// showing.
					_maxHealthMessage.SetActive(false);
					_maxHealthMessage.SetActive(true);
				}
			}
			else
			{
				RegeneratingShield shield = GameUtil.PlayerPawn._shield.GetComponent<RegeneratingShield>();
				bool canHeal = false;
				// One pawn whose shield is below maximum is enough for the item to be spent, and
				// then every active pawn's shield gets the boost.
				foreach (var pawn in GlobalPlayerPawn.activePlayerPawns)
				{
					shield = pawn._shield.GetComponent<RegeneratingShield>();
					if(shield != null && shield.shieldValue < shield.maxShieldValue)
					{
						canHeal = true; 
						break;
					}
				}
				if (canHeal)
				{
					UseHealingItem();
					foreach (var pawn in GlobalPlayerPawn.activePlayerPawns)
					{
						shield = pawn._shield.GetComponent<RegeneratingShield>();
						if (shield != null)
						{
							shield.shieldValue += healValue * shiedValueModifer;
						}
					}
				}
				else
				{
					_maxShieldMessage.SetActive(false);
					_maxShieldMessage.SetActive(true);
				}

			}
		}
		else
		{
			_outOfHealItemMessage.SetActive(false);
			_outOfHealItemMessage.SetActive(true);
		}
	}

	private void UseHealingItem()
	{
		// Toggled off and on to replay the use effect; skipped when it is not assigned.
		if (_reenableWhenUsed)
		{
			_reenableWhenUsed.SetActive(false);
			_reenableWhenUsed.SetActive(true);
		}
		nbHealItem--;
		_playerSprite.AddBaseColor(_flashColor);
		// StopFlash removes the same colour after the delay, so the tint is always paired with a
		// removal.
		Invoke("StopFlash", _flashTime);
	}

	private void StopFlash()
	{
		_playerSprite.RemoveBaseColor(_flashColor);
	}
}
