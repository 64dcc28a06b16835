using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Serialized with the save game. The event delegates are NonSerialized, so they must be rebuilt or
/// copied after loading.
/// </summary>
[Serializable]
public class PerkData  {
	/*
	 * Here is the concept of perk management in the game (read this if you want to understant how it was set and why)
	 * 
	 * There are two notions that applies to perks:
	 * 
	 * - Perk available: 
	 * 		it is a perk that the player unlocked, so he gets the definitive right to use it. It should be written to save-file.
	 * 
	 * - Perk active: 
	 * 		it is a perk available (logical restraint) whom the player did put on a pedestal (thus visually can be seen as active
	 * in the game). It should be written to save-file. For example, the player loots a Marine's Orb that is painted with his 
	 * 		designated color. This activates the perk for the level only. It should not be written to the save-file.
	 * 		
	 */
	
	#region Attributes
	#region public
		[NonSerialized]
		public ActionDelegate<Action<PerkType, int>>		ActivePerksChanged					= new ActionDelegate<Action<PerkType, int>> ();
		[NonSerialized]
		public ActionDelegate<Action<PerkType, int>>		AfterActivePerksChanged				= new ActionDelegate<Action<PerkType, int>> ();
		[NonSerialized]
		public ActionDelegate<Action<PerkType, int>>		AfterEverythingActiveChanged		= new ActionDelegate<Action<PerkType, int>> ();
		[NonSerialized]
		public ActionDelegate<Action<PerkType>>				AvailablePerksChanged				= new ActionDelegate<Action<PerkType>> ();
		[NonSerialized]
		public ActionDelegate<Action<UpgradeData.UpgradeType, int>>	SkillTreeNodeBought			= new ActionDelegate<Action<UpgradeData.UpgradeType, int>> ();
	#endregion

	#region private
		private List<PerkType> 		_activePerks 	= new List<PerkType> ();
		private List<PerkType> 		_availablePerks	= new List<PerkType> ();

		private List<PerkType>		_unseenPerks	= new List<PerkType> ();
	#endregion

	#region accessors
		public	List<PerkType>		activePerks {
			get { return this._activePerks; }
		}
		
		public	List<PerkType>		availablePerks_unsafe {
			get { return this._availablePerks; }
		}
	#endregion

	#endregion

	#region Methods
	#region public
		public PerkData() {
			this._activePerks 		= new List<PerkType> ();
			this._unseenPerks 		= new List<PerkType>();
			this._availablePerks 	= new List<PerkType> ();
			// PERK_NONE always counts as available so that an empty slot is a legal choice.
			this._availablePerks.Add (PerkType.PERK_NONE);
		}
	
		/// <summary>
		/// Recreates any delegate left null, for example after the object is deserialized.
		/// </summary>
		public void			SetupPerkData() {
			if (this.ActivePerksChanged == null)
				this.ActivePerksChanged = new ActionDelegate<Action<PerkType, int>>();
			
			if (this.AfterActivePerksChanged == null)
				this.AfterActivePerksChanged = new ActionDelegate<Action<PerkType, int>>();;

			if (this.AfterEverythingActiveChanged == null)
				this.AfterEverythingActiveChanged = new ActionDelegate<Action<PerkType, int>>();;

			if (this.AvailablePerksChanged == null)
				this.AvailablePerksChanged = new ActionDelegate<Action<PerkType>>();;

			if (SkillTreeNodeBought == null)
				this.SkillTreeNodeBought = new ActionDelegate<Action<UpgradeData.UpgradeType, int>>();;
		}
	
		public void Clean() {
			// Clearing each slot through SetActivePerk makes listeners hear that each slot went
			// empty before the list is cleared.
			for (int i = 0; i < this._activePerks.Count; i++) {
				this.SetActivePerk(PerkType.PERK_NONE, i);
			}
			this._activePerks.Clear();
			this._availablePerks.Clear();
			this._unseenPerks.Clear();
			this._availablePerks.Add(PerkType.PERK_NONE);
		}
	
		/// <summary>
		/// Pads the slot list with PERK_NONE up to the index. A perk can sit in only one slot, so
		/// an equal perk in another slot is emptied first. Events fire only when the slot value
		/// changes, and only for the target slot, not the emptied one.
		/// </summary>
		public void				SetActivePerk(PerkType perkType, int index) {
			if (index >= this._activePerks.Count) {
				this._activePerks.AddRange(Enumerable.Repeat(PerkType.PERK_NONE, index+1 - this._activePerks.Count));
			}
			int indexDup = this._activePerks.FindIndex((PerkType p) => { return p == perkType; });
			if (indexDup >= 0 && indexDup != index) {
				this._activePerks[indexDup] = PerkType.PERK_NONE;
			}
			if (this._activePerks[index] != perkType) {
				this._activePerks[index] = perkType;
				this.ActivePerksChanged.Invoke(perkType, index);
				this.AfterActivePerksChanged.Invoke(perkType, index);
				this.AfterEverythingActiveChanged.Invoke(perkType, index);
			}
		}

		public void InitializeUnseenPerks()
		{
			if (this._unseenPerks == null)
			{
				this._unseenPerks = new List<PerkType>();
			}	
		}


		/// <summary>
		/// The numeric tier is the enum value divided by 1000, for example 3005 gives tier 3 and
		/// base 5. Unlocking a tier also unlocks the tier below it through recursion. Tier 2 maps
		/// to the tier-0 value, not 1000 + base. The Contains check stops duplicates and ends the
		/// recursion.
		/// </summary>
		public void				AddAvailablePerk(PerkType perkType) {
			if (!this._availablePerks.Contains (perkType)) {
				// if tiered perk, no need to check for lower tier(s) since player got perk stack will show the right tier
				int perkTier = Mathf.FloorToInt(0.001f * (int)perkType);
				if (perkTier > 0) {
					int perkStackFloor = (int)perkType - (perkTier * 1000);
					int lowerTier = (perkTier > 2) ? perkTier - 1 : 0; 
					AddAvailablePerk((PerkType)((1000 * lowerTier) + perkStackFloor));
				}

				this._availablePerks.Add (perkType);
				this._unseenPerks.Add(perkType);
				Debug.Log("New perk unlock: " + perkType.ToString());
				this.AvailablePerksChanged.Invoke(perkType);
			}
		}
		public bool	HasPerkNotBeenSeenByPlayer(PerkType perkType)
		{
			return this._unseenPerks.Contains(perkType);
		}
		public void	RemoveSeenPerk(PerkType perkType)
		{
			this._unseenPerks.Remove(perkType);
		}
		public bool	IsThereAperkUnseen()
		{
			return (this._unseenPerks.Count > 0);
		}

		public void NotifyPerksOfNodeBought(UpgradeData.UpgradeType type, int newRank) {
			this.SkillTreeNodeBought.Invoke(type, newRank);
		}
	
		public List<PerkType> 		GetAvailableTypes() {
			// Returns a copy, so callers can change it without touching the stored list.
			return new List<PerkType> (this._availablePerks);
		}
		
		public int				GetNbAvailablePerks() {
			return this._availablePerks.Count;
		}

		public PerkType 		GetActivePerk(int index) {
			if (index >= this._activePerks.Count) {
				return PerkType.PERK_NONE;
			}
			return this._activePerks [index];
		}
	
		public bool				IsPerkActive(PerkType perkType) {
			return this._activePerks.Contains (perkType);
		}
	
		public bool				IsPerkAvailable(PerkType perkType) {
			return this._availablePerks.Contains (perkType);
		}
	
		public bool				IsTierPerkAvailable(PerkType basePerkType, string tierSuffix) {
			// Builds the tiered enum name from text. Enum.Parse throws if that name does not
			// exist.
			PerkType tierType = (PerkType)(Enum.Parse(typeof(PerkType),basePerkType.ToString() + tierSuffix));
			return this._availablePerks.Contains (tierType);
		}

		/// <summary>
		/// A tiered perk can drop only once the tier below it is available.
		/// PERK_HERALD_OF_THE_GONG_T4 is exempt from this. Names without a tier suffix can always
		/// drop.
		/// </summary>
		public bool				CanPerkTierDrop(PerkType perkType) {
			string perkTypeSuffix = StringUtilities.GetSuffixSubstring(perkType.ToString(), 2);
			switch (perkTypeSuffix) {
				case "T2":
					return IsPerkAvailable((PerkType) (Enum.Parse(typeof(PerkType), StringUtilities.RemoveSuffixFromString(perkType.ToString(), 3))));
				case "T3":
					return IsPerkAvailable((PerkType) (Enum.Parse(typeof(PerkType), StringUtilities.RemoveSuffixFromString(perkType.ToString(), 3) + "_T2")));
				case "T4":
					return (perkType == PerkType.PERK_HERALD_OF_THE_GONG_T4 || IsPerkAvailable((PerkType) (Enum.Parse(typeof(PerkType), StringUtilities.RemoveSuffixFromString(perkType.ToString(), 3) + "_T3"))));
				default:
					break;
			}

			return true;
		}

		/// <summary>
		/// Takes the other instance's delegate objects, so subscribers keep working after this save
		/// data replaces that one.
		/// </summary>
		public void 			CopyAllEvents(PerkData other) {
			this.ActivePerksChanged 				= other.ActivePerksChanged;
			this.AfterActivePerksChanged 			= other.AfterActivePerksChanged;
			this.AfterEverythingActiveChanged		= other.AfterEverythingActiveChanged;
			this.AvailablePerksChanged 				= other.AvailablePerksChanged;
			this.SkillTreeNodeBought				= other.SkillTreeNodeBought;
		}
		
		public void NotifyAllDelegates() {
			for (int i = 0; i < this._activePerks.Count; i++) {
				// Invokes the events directly, because SetActivePerk fires
				// only when the value changes.
				PerkType perkType = this._activePerks[i];
				this.ActivePerksChanged.Invoke(perkType, i);
				this.AfterActivePerksChanged.Invoke(perkType, i);
				this.AfterEverythingActiveChanged.Invoke(perkType, i);
			}
			if (this.AvailablePerksChanged != null) {
				foreach (PerkType type in this._availablePerks) {
					this.AvailablePerksChanged.Invoke(type);
				}
			}
		}
	#endregion
	#endregion

}
