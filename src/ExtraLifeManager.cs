/*
 * Revives the player through _reviveEvent when health reaches zero. An instant kill deactivates
 * this manager instead. The object is switched back on _delay seconds after the extra-life perk
 * becomes active, or after a world restore while the perk is active.
 */
using UnityEngine;

public class ExtraLifeManager : MonoBehaviour {
	public GameObject _reviveEvent;
	public GameObject _revive;
	public float _delay=10;
	/// <summary>
	/// Subscriptions last from Awake to OnDestroy rather than OnEnable to OnDisable, so they
	/// survive this object deactivating itself.
	/// </summary>
	void Awake () {
		SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged += PerkActiveChanged;
		LevelLoader.GetInstance().WorldRestored += WorldRestored;
	}

	protected void OnDestroy()
	{
		SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged -= PerkActiveChanged;
		LevelLoader.GetInstance().WorldRestored -= WorldRestored;
	}

	void OnDisable()
	{
		_revive.SetActive(false);
		_reviveEvent.SetActive(false);
	}

	void WorldRestored()
	{
		if(SaveManager.GetInstance().currentSaveGame.perkData.IsPerkActive(PerkType.PERK_EXTRA_LIFE))
		{
			Invoke("EnableSelf",_delay);
		}
	}

	void Update()
	{
		if(GameUtil.PlayerPawn.health <= 0)
		{
			if (GameUtil.PlayerPawn.wasInstaKilled) {
				gameObject.SetActive (false); // no revival
				GameUtil.PlayerPawn.health = 1;
				GameUtil.PlayerPawn.health = 0; // for events
			}
			else if (!_reviveEvent.activeSelf) {
				_reviveEvent.SetActive(true);
			}
		}
	}

	void PerkActiveChanged (PerkType type, int index)
	{
		if (type == PerkType.PERK_EXTRA_LIFE)
		{
			Invoke("EnableSelf",_delay);
		}
	}

	void EnableSelf()
	{
		gameObject.SetActive(true);
	}
}
