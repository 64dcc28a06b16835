/*
 * Toggles two sets of game objects from the current save's perk state. When every listed perk is
 * active, every required perk is available and none of the forbidden ones is, the enable list is
 * switched on and the disable list off; otherwise the reverse. The check runs either once in Awake
 * or on each enable, and optionally again whenever active or available perks change.
 */
using System.Collections.Generic;
using UnityEngine;

public class PerkEnabler : MonoBehaviour {
	public List<PerkType>	_requiredPerksActive		= new List<PerkType>();

	public List<PerkType>	_requiredPerksAvailable		= new List<PerkType>();

	public List<PerkType>	_requiredPerksUnavailable	= new List<PerkType>();

	public List<GameObject>	_enableObjects				= new List<GameObject>();

	public List<GameObject>	_disableObjects				= new List<GameObject>();

	public bool				_doCheckOnEachEnable		= true;
	public bool				_doCheckOnEachFlagChange	= true;
	
	/// <summary>
	/// With per-enable checks off, this single Awake check is the only one not driven by perk
	/// events.
	/// </summary>
	private void Awake () {	
		if (!this._doCheckOnEachEnable) {
			this.CheckPerks();
		}
	}

	void OnEnable() {
		if (this._doCheckOnEachFlagChange) {
			// Subscribing only while enabled pairs with the removal in OnDisable, so a disabled
			// enabler reacts to no perk changes.
			SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged += PerkActiveChanged;
			SaveManager.GetInstance().currentSaveGame.perkData.AvailablePerksChanged += PerkAvailableChanged;
		}

		if (this._doCheckOnEachEnable) {
			this.CheckPerks();
		}
	}

	void OnDisable() {
		if (this._doCheckOnEachFlagChange) {
			SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged -= PerkActiveChanged;
			SaveManager.GetInstance().currentSaveGame.perkData.AvailablePerksChanged -= PerkAvailableChanged;
		}
	}

	protected void CheckPerks() {
		// Empty lists impose no condition, so with all three lists empty the enable list is
		// switched on.
		bool isModifierActive = true;

		foreach (PerkType type in this._requiredPerksActive) {
			if (!SaveManager.GetInstance().currentSaveGame.perkData.IsPerkActive(type)) {
				isModifierActive = false;
				break;
			}
		}
		foreach (PerkType type in this._requiredPerksAvailable) {
			if (!SaveManager.GetInstance().currentSaveGame.perkData.IsPerkAvailable(type)) {
				isModifierActive = false;
				break;
			}
		}
		foreach (PerkType type in this._requiredPerksUnavailable) {
			if (SaveManager.GetInstance().currentSaveGame.perkData.IsPerkAvailable(type)) {
				isModifierActive = false;
                break;
			}
		}

        foreach (GameObject go in this._enableObjects)
        {
            if (go != null)
            {
                go.SetActive(isModifierActive);
            }
            else
            {
                // Null entries are skipped with a warning instead of aborting the rest of the
                // list.
                Debug.LogWarning("Warning, perk enabler on " + this.gameObject + " has invalid reference");
            }
           
        }

        foreach (GameObject go in this._disableObjects)
        {
            if (go != null)
            {
                go.SetActive(!isModifierActive);
            }
            else
            {
                Debug.LogWarning("Warning, perk enabler on " + this.gameObject + " has invalid reference");
            }

        }
	}

	private void PerkActiveChanged(PerkType type, int index) {
		this.CheckPerks();
	}

	private void PerkAvailableChanged(PerkType type) {
		this.CheckPerks();
	}
	
}
