/*
 * Keeps one persistent instance that gathers every IUIperkDescription component beneath it,
 * grouped by perk type, and maintains a table mapping each modifier key to its description text.
 * At Start it records descriptions for perks already available in the current save. After that,
 * each AvailablePerksChanged event from the save's perk data records descriptions for the newly
 * available perk. UI code reads the table through GetDescription.
 */
using System.Collections.Generic;
using UnityEngine;

public class PerkDescriptorManager : MonoBehaviour {
	
    #region Attributes
    #region private

    private static PerkDescriptorManager _instance;

    private Dictionary<PerkType, List<IUIperkDescription>> _registeredModifiers;
    private Dictionary<string, string> _descriptors;
    #endregion


    #region accessors
    public Dictionary<PerkType, List<IUIperkDescription>> registeredModifiers
    {
        get{
            if (this._registeredModifiers == null)
            {
                this._registeredModifiers = new Dictionary<PerkType, List<IUIperkDescription>>();
            }
            return this._registeredModifiers;
        }
    }
    
    public Dictionary<string, string>  descriptors
    {
        get { 
            if (this._descriptors == null)
            {
                this._descriptors = new Dictionary<string, string>();
            }
            return this._descriptors; 
        }
    }

    #endregion

    #endregion

    #region Methods

    #region private
    private void Awake() {
		// A duplicate destroys its own object. The first instance claims the static slot and
		// persists across scene loads.
		if (_instance != this && _instance != null) {
			DestroyImmediate(this.gameObject);
		}
		
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		}

        // Each later newly available perk triggers RegisterDescriptors for that type. OnDestroy
        // removes this handler.
        SaveManager.GetInstance().currentSaveGame.perkData.AvailablePerksChanged += this.RegisterDescriptors;
    }

    /// <summary>
    /// Modifiers must be collected first, because CheckDescriptors iterates the map that Initialise
    /// fills.
    /// </summary>
    void Start () {
	    this.Initialise();
        this.CheckDescriptors();
    }

    protected void OnDestroy() {
        SaveManager.GetInstance().currentSaveGame.perkData.AvailablePerksChanged -= this.RegisterDescriptors;
    }

    private void Initialise()
    {
        // Passing true includes inactive children, so modifier components that are currently
        // disabled are still registered.
        IUIperkDescription[] modifiersFound = this.gameObject.GetComponentsInChildren<IUIperkDescription>(true);
        foreach(IUIperkDescription modifier in modifiersFound)
        {
            this.AddRegisteredModifier(modifier.GetPerkType(), modifier);
        }
    }

    public void AddRegisteredModifier(PerkType type, IUIperkDescription modifier)
    {
        if (this.registeredModifiers.ContainsKey(type))
        {
            this.registeredModifiers[type].Add(modifier);
        }
        else
        {
            List<IUIperkDescription> newList = new List<IUIperkDescription>();
            newList.Add(modifier);
            this.registeredModifiers.Add(type, newList);
        }
    }

    /// <summary>
    /// Inserts or overwrites, so the most recent value for a key wins.
    /// </summary>
    public void RegisterDescriptor(string key, string description)
    {
        if (!this.descriptors.ContainsKey(key))
        {
            this.descriptors.Add(key,description);
        }
        else
        {
            this.descriptors[key] = description;
        }
    }

    private void CheckDescriptors()
    {
        foreach (KeyValuePair<PerkType, List<IUIperkDescription>> entry in this.registeredModifiers)
        {
            if (SaveManager.GetInstance().currentSaveGame.perkData.IsPerkAvailable(entry.Key))
            {
                this.RegisterDescriptors(entry.Key);
            }
        }
    }

    /// <summary>
    /// Types without registered modifiers are ignored. Otherwise each modifier's key maps to its
    /// current description value.
    /// </summary>
    private void RegisterDescriptors(PerkType perkType)
    {
        if (this.registeredModifiers.ContainsKey(perkType))
        {
            List<IUIperkDescription> modifiers = this.registeredModifiers[perkType];
            for (int i = 0; i < modifiers.Count; i++)
            {
                this.RegisterDescriptor(modifiers[i].GetKey(), modifiers[i].GetDescriptionValue());
            }
        }
    }

    #endregion

    #region public

    public string GetDescription(string modifierKey)
    {
        if (this.descriptors.ContainsKey(modifierKey))
        {
            return this.descriptors[modifierKey];
        }
        // A missing key yields this placeholder text rather than an exception.
        return "UNDEFINED KEY";
    }

	/// <summary>
	/// Null until an instance has run Awake.
	/// </summary>
	public static PerkDescriptorManager GetInstance() {
		return _instance;
	}
    #endregion

    #endregion
}
