/*
 * Shows the object group of one perk tier variation and hides all the others, based on the current
 * save's perk data. Variations are sorted by descending TierPriority, and the first whose perk is
 * available is chosen. Its objects are enabled only if the matching perk is active. Checks run in
 * Awake or on each enable, and optionally on every active or available perk change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PerkTierVariationEnabler : MonoBehaviour {

    [System.Serializable]
    public class PerkTierVariation
    {
        public int TierPriority;
        public PerkType Tiertype;
        public List<GameObject> enableObjects = new List<GameObject>();
    }

    public List<PerkTierVariation> _perkTierVariations = new List<PerkTierVariation>();

    public bool _doCheckOnEachEnable = true;
    public bool _doCheckOnEachFlagChange = true;

    private void Awake()
    {
        if (!this._doCheckOnEachEnable) 
        {
            this.CheckPerks();
        }
    }

    void OnEnable()
    {
        if (this._doCheckOnEachFlagChange)
        {
            SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged += PerkActiveChanged;
            SaveManager.GetInstance().currentSaveGame.perkData.AvailablePerksChanged += PerkAvailableChanged;
        }

        if (this._doCheckOnEachEnable)
        {
            this.CheckPerks();
        }
    }

    void OnDisable()
    {
        if (this._doCheckOnEachFlagChange)
        {
            SaveManager.GetInstance().currentSaveGame.perkData.ActivePerksChanged -= PerkActiveChanged;
            SaveManager.GetInstance().currentSaveGame.perkData.AvailablePerksChanged -= PerkAvailableChanged;
        }
    }

    private void PerkActiveChanged(PerkType type, int index)
    {
        this.CheckPerks();
    }

    private void PerkAvailableChanged(PerkType type)
    {
        this.CheckPerks();
    }

    protected void CheckPerks()
    {
        if (this._perkTierVariations.Count != 0)
        {
            // Sorting writes back to the field, so the list stays in priority order.
            // OrderByDescending is stable, so equal priorities keep their existing order.
            this._perkTierVariations = this._perkTierVariations.OrderByDescending(p => p.TierPriority).ToList();

            bool doneOnce = false;
            int nbPerkVariations = 0;
            PerkTierVariation lastPerkvariation = null;
            bool isActive = true;
            foreach (PerkTierVariation perkTierVariation in this._perkTierVariations)
            {
                nbPerkVariations++;
                if (!doneOnce)
                {
                    if (SaveManager.GetInstance().currentSaveGame.perkData.IsPerkAvailable(perkTierVariation.Tiertype))
                    { 
                        PerkType perkToCheck = perkTierVariation.Tiertype;
                        // Each variation except the last in sorted order checks whether its base
                        // perk is active. That name comes from running its type name through
                        // RemoveSuffixFromString with length 3 and parsing it back; the last
                        // variation checks its own type. Enum.Parse throws if the resulting name
                        // is not a PerkType member.
                        if (nbPerkVariations != this._perkTierVariations.Count)
                        {
                            perkToCheck = (PerkType)(System.Enum.Parse(typeof(PerkType), StringUtilities.RemoveSuffixFromString(perkTierVariation.Tiertype.ToString(), 3)));
                        }

                        if (!SaveManager.GetInstance().currentSaveGame.perkData.IsPerkActive(perkToCheck))
                        {
                            isActive = false;
                        }

                        lastPerkvariation = perkTierVariation;
                        doneOnce = true;
                    }
                    else
                    { 
                        // Unavailable variations ranked above the chosen one are hidden.
                        for (int i = 0; i < perkTierVariation.enableObjects.Count; i++)
                        {
                            perkTierVariation.enableObjects[i].SetActive(false);
                        }
                    }
                }
                else
                {
                    // Every variation after the chosen one is hidden, whatever its availability.
                    for (int i = 0; i < perkTierVariation.enableObjects.Count; i++)
                    {
                        perkTierVariation.enableObjects[i].SetActive(false);
                    }
                }
            }
            // Example: with priorities 3, 2 and 1, only the priority-2 perk available and its base
            // perk active, groups 3 and 1 are hidden and group 2 is shown. With none available,
            // every group stays hidden.
            if (doneOnce)
            {
                for (int i = 0; i < lastPerkvariation.enableObjects.Count; i++)
                {
                    lastPerkvariation.enableObjects[i].SetActive(isActive);
                }
            }
        }
    }
}
