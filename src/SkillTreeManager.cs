/*
 * Drives the skill tree screen: it opens and closes it through activation and deactivation
 * sequence objects, swaps focus between the node canvas and the perk canvas, and fills the shared
 * text panel for the selected node. Node buttons call UpdateUpgradeDescription on selection and
 * TryPurchaseUpgrade on submit. A purchase raises the rank, applies upgrade state, fires
 * SkillPurchased, notifies perk data, spends shards and redraws the panel. activatePerkCanvas
 * records the perk node that opened the picker, which deactivatePerkCanvas later reselects, so the
 * two must be called in that order. Input is blocked by disabling the EventSystem while the
 * deactivation sequence is active.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using TMPro;

public class SkillTreeManager : MonoBehaviour 
{
	public GameObject _tree;
	public GameObject _activateSequence;
	public GameObject _deactivateSequence;
	public GameObject _perkCanvas;
	public GameObject _nodeCanvas;
	public GameObject _descriptionCanvas;
	public GameObject _flavorCanvas;
	public TextMeshProUGUI _titleText;
	public TextMeshProUGUI _descriptionText;
	public TextMeshProUGUI _rankProgressText;
	public TextMeshProUGUI _currentValueText;
	public TextMeshProUGUI _upgradeGainText;
	public TextMeshProUGUI _costText;
	public TextMeshProUGUI _flavorText;
	public TextMeshProUGUI _perkFlavorText;
	public Color _buyableColor;
	public Color _unbuyableColor;
	public AudioManager _audioManager;

	/// <summary>
	/// Used by SkillTreeNodeButton.UpdateNodeColor to darken nodes whose requirements are unmet;
	/// the default 0.65 moves the upgrade color 65% of the way toward this color.
	/// </summary>
	public Color _lockedColor = Color.black;
	public float _lockedLerpValue = .65f;
	/// <summary>
	/// Listeners receive the upgrade type and the rank just reached; it fires before the purchase's
	/// shards are deducted.
	/// </summary>
	public ActionDelegate<System.Action<UpgradeData.UpgradeType, int /* new rank */>> SkillPurchased 
		= new ActionDelegate<System.Action<UpgradeData.UpgradeType, int>>();

	SkillTreePerkNodeButton _currentActivePerkNode;
	EventSystem _eventSystem;

	public AudioManager audioManager
	{
		get { return _audioManager; }
	}

	public SkillTreePerkNodeButton currentActivePerkNode
	{
		get {return _currentActivePerkNode;}
		set {_currentActivePerkNode = value;}
	}

	public void Awake() 
	{ 
		_tree.SetActive(false);
		// Takes the first EventSystem under this object, inactive ones included; with none,
		// indexing the empty array throws.
		_eventSystem = GetComponentsInChildren<EventSystem>(true)[0];
	}

	public void Start() { }

	public void Update() 
	{
		// Back works only while the activation sequence is active: a press first closes an open
		// perk canvas, otherwise it starts the deactivation sequence and saves all game files.
		if(_activateSequence.activeSelf && GameUtil.Input.GetButtonDown(GameUtil.GetLocalizedBackButton(), true, true)) 
		{
			if(_perkCanvas.activeSelf) 
			{
				deactivatePerkCanvas();
			} 
			else 
			{
				_deactivateSequence.SetActive(true);
				SaveManager.GetInstance().SaveAllGameFiles(false);
			}
		}

		// Disabling the EventSystem during deactivation stops navigation and submits reaching
		// nodes while the screen closes; it is re-enabled once the activation sequence is active
		// and deactivation is not.
		if(_deactivateSequence.activeSelf)
		{
			if(_eventSystem.enabled)
			{
				_eventSystem.enabled = false;
			}
		}
		else if(_activateSequence.activeSelf && !_eventSystem.enabled)
		{
			_eventSystem.enabled = true;
		}
	}

	public void deactivatePerkCanvas()
	{
		_perkCanvas.GetComponent<SetSelectedElementOnEnable>().enabled = false; // don't focus on a perk slot button when canvas comes back up
		_perkCanvas.SetActive(false);
		// Returns focus to the perk node that opened the canvas, which activatePerkCanvas must
		// have set.
		EventSystem.current.SetSelectedGameObject(_currentActivePerkNode.gameObject);
		_nodeCanvas.GetComponent<MoveToSelectedElement>().enabled = true;
	}

	public void activatePerkCanvas(SkillTreePerkNodeButton perkNodeSelected)
	{
		currentActivePerkNode = perkNodeSelected;

		// The node canvas stops following selection while focus is inside the perk canvas;
		// deactivatePerkCanvas turns it back on.
		_nodeCanvas.GetComponent<MoveToSelectedElement>().enabled = false;
		_perkCanvas.SetActive(true);

		SetSelectedElementOnEnable selector = _perkCanvas.GetComponent<SetSelectedElementOnEnable>();
		PerkType selectedPerkType = currentActivePerkNode.GetPerkType();
		
		if(selectedPerkType == PerkType.PERK_NONE)
		{
			// Default focus is the first SkillTreePerkNavButton found; when a perk is already
			// active, the slot button with that same perk type wins, and inactive slots are
			// searched too.
			selector._element = _perkCanvas.GetComponentInChildren<SkillTreePerkNavButton>().gameObject;
		}
		else
		{
			selector._element = _perkCanvas.GetComponentInChildren<SkillTreePerkNavButton>().gameObject;
			SkillTreePerkSlotButton[] slots = _perkCanvas.GetComponentsInChildren<SkillTreePerkSlotButton>(true);
			foreach(SkillTreePerkSlotButton it in slots)
			{
				if(it.GetPerkType() == selectedPerkType)
				{
					selector._element = it.gameObject;
					break;
				}
			}
		}

		// Enabled only after _element is chosen, so the selector focuses the intended button.
		selector.enabled = true;
	}

	public void UpdateUpgradeDescription(BaseSkillTreeNodeData data)
	{
		// Title and raw description are set first; the perk branch then replaces the description
		// with formatted text.
		_titleText.text = data.GetTitleString();
        _descriptionText.text = data.GetDescriptionString();
		
		// Branch order matters: isPerk is tested before isBuyable, so a perk node never reaches
		// the purchase panel.
		if(data.isPerk)
		{
			_flavorCanvas.SetActive(false);
            _perkFlavorText.text = data.GetFlavorString();

			string[] splitStr = {"///"};
			string[] splits = data.GetDescriptionString().Split(splitStr, System.StringSplitOptions.None);
			string desc = string.Empty;
			
			// Each localized piece gets a line break, and "/n" adds one more: pieces [Pro key,
			// Pro.X, "/n", Con key, Con.X] give the Pro header and text, a blank line, then the
			// Con header and text.
			foreach(string it in splits)
			{
				if(it.Equals("/n"))
				{
					desc += System.Environment.NewLine;
				}
				else
				{
					string descLoc = GameUtil.LocalizeText(it);
					// Each $key$ placeholder whose key is in PerkDescriptorManager's descriptors
					// is replaced by that descriptor's text; empty or unknown keys stay as
					// written.
					List<string> glyphKeys = GameUtil.GlyphsManager.GetAllKeysFromLocalizedText(descLoc);
					if(glyphKeys.Count > 0f)
					{
						string descGlyph = descLoc;
						for(int i = 0; i < glyphKeys.Count; ++i)
						{
							string it2 = glyphKeys[i];
							if(it2.Length > 0 && PerkDescriptorManager.GetInstance().descriptors.ContainsKey(it2))
							{
								descGlyph = descGlyph.Replace("$" + it2 + "$", PerkDescriptorManager.GetInstance().GetDescription(it2));
							}
						}
						desc += descGlyph + System.Environment.NewLine;
					}
					else
					{
						desc += descLoc + System.Environment.NewLine;
					}
				}
			}
			
			_descriptionText.text = desc;

			_rankProgressText.text = string.Empty;
			_currentValueText.text = string.Empty;
			_upgradeGainText.text = string.Empty;
            _costText.text = string.Empty;
			
			SaveManager.GetInstance().currentSaveGame.AddFlag(GameFlag.TEMP_SKILLTREE_NODE_BUYABLE, true);
		}
		else if(data.isBuyable)
		{
			SetBuyableUpgradeDescription(data);
		}
		else if(data.IsAvailable())
		{
			_flavorText.text = data.GetFlavorString();
			// The flavor canvas is shown only when the node has flavor text.
			if(_flavorText.text == string.Empty)
			{
				_flavorCanvas.SetActive(false);
			}
			else
			{
				_flavorCanvas.SetActive(true);
			}
			_rankProgressText.text = string.Empty;
			_currentValueText.text = string.Empty;
			_upgradeGainText.text = string.Empty;
			_costText.text = string.Empty;
			_perkFlavorText.text = string.Empty;
			
			GameUtil.AddTempFlag(GameFlag.TEMP_SKILLTREE_NODE_BUYABLE);
		}
		else
		{
			// Unavailable non-perk node: every detail field is cleared, leaving only the title and
			// description.
			_rankProgressText.text = string.Empty;
			_currentValueText.text = string.Empty;
			_upgradeGainText.text = string.Empty;
			_costText.text = string.Empty;
			_perkFlavorText.text = string.Empty;
			_flavorText.text = string.Empty;
			_flavorCanvas.SetActive(false);
			
			GameUtil.AddTempFlag(GameFlag.TEMP_SKILLTREE_NODE_BUYABLE);
		}
	}
	
	private void SetBuyableUpgradeDescription(BaseSkillTreeNodeData data)
	{
		
        int currentRank = GameUtil.UpgradeManager.GetUpgradeRank(data.upgradeType, data.upgradeId);
           
		UpgradeManager.UpgradeDefine def = GameUtil.UpgradeManager.GetUpgradeDefine(data.upgradeType);
		_titleText.text += " ";
        // Rank line reads current/max, for example "2/5".
        _rankProgressText.text = GameUtil.UpgradeManager.GetUpgradeRank(data.upgradeType, data.upgradeId) + "/" +
                                data.maxRank;

		float currentValue;
		float futureValue;
		GameUtil.UpgradeManager.GetUpgradeEffectStatus(data.upgradeType, out currentValue, out futureValue);

		float valueGain = futureValue - currentValue;

		// Gains of at least 0.9 in size are shown as whole numbers: current 10.4 and future 11.6
		// give a gain of 1.2, shown as 10 and +1. Smaller gains such as 0.25 keep their decimals
		// so they do not round to 0.
		if(Mathf.Abs(valueGain) >= 0.9f)
		{
			valueGain = Mathf.RoundToInt(valueGain);
			currentValue = Mathf.RoundToInt(currentValue);
		}

		_currentValueText.text = currentValue.ToString() + data.GetUnit();
		// Positive gains get an explicit "+"; negative ones already carry their "-", and zero
		// shows as "0".
		string gainString = (valueGain > 0) ? "+"+valueGain.ToString() : valueGain.ToString();
        // At max rank the gain line shows the localized maxed text instead of a number.
        _upgradeGainText.text = (currentRank < data.maxRank) ? gainString + data.GetUnit() : GameUtil.LocalizeText("SkillTree.Maxed");
		
		if(data.AreRequirementMet())
		{
			if(currentRank < data.maxRank)
			{
				_costText.text = GameUtil.UpgradeManager.GetUpgradeCost(data.upgradeType).ToString();
			}
			else
			{
				_costText.text = GameUtil.LocalizeText("SkillTree.Maxed");
			}
			
			GameUtil.AddTempFlag(GameFlag.TEMP_SKILLTREE_NODE_BUYABLE);
			
			// Below max rank the cost uses the buyable or unbuyable color from CanPurchaseUpgrade;
			// at max rank it is white.
			if(currentRank != data.maxRank)
			{
				if(CanPurchaseUpgrade(data))
				{
					_costText.canvasRenderer.SetColor(_buyableColor);
				}
				else
				{
					_costText.canvasRenderer.SetColor(_unbuyableColor);
				}
			}
			else
			{
				_costText.canvasRenderer.SetColor(Color.white);
			}
			
			_flavorText.text = data.GetFlavorString();
			if(_flavorText.text == string.Empty)
			{
				_flavorCanvas.SetActive(false);
			}
			else
			{
				_flavorCanvas.SetActive(true);
				// Clears perk flavor text so it does not show alongside this node's flavor.
				_perkFlavorText.text = string.Empty;
			}
		}
		else
		{
			// Unmet requirements show the unavailable label and remove the buyable flag.
			_costText.text = GameUtil.LocalizeText("SkillTree.Unavailable");
			_costText.canvasRenderer.SetColor(Color.white);
			_flavorText.text = string.Empty;
			_flavorCanvas.SetActive(false);
			
			GameUtil.RemoveTempFlag(GameFlag.TEMP_SKILLTREE_NODE_BUYABLE);
		}
	}

	public bool CanPurchaseUpgrade(BaseSkillTreeNodeData data)
	{       
        int currentRank = GameUtil.UpgradeManager.GetUpgradeRank(data.upgradeType, data.upgradeId);
		int cost = GameUtil.UpgradeManager.GetUpgradeCost(data.upgradeType);
		CurrencyManager cm = GameUtil.CurrencyManager;

		// Example: a cost of 50 with exactly 50 shards passes; at max rank it fails whatever the
		// shards.
		if(currentRank < data.maxRank && cm.normalShards >= cost)
		{
			return true;
		}
		
		return false;
	}

	public bool TryPurchaseUpgrade(BaseSkillTreeNodeData data)
	{
		if (CanPurchaseUpgrade (data)) 
		{
			int currentRank = GameUtil.UpgradeManager.GetUpgradeRank (data.upgradeType, data.upgradeId);
			int cost = GameUtil.UpgradeManager.GetUpgradeCost (data.upgradeType);
			CurrencyManager cm = GameUtil.CurrencyManager;

			// Rank and game state change first, so listeners and perk data see the new rank;
			// shards are spent afterwards and the panel is redrawn to show the next rank's cost.
			GameUtil.UpgradeManager.SetUpgradeRank (data.upgradeType, data.upgradeId, currentRank + 1);
			GameUtil.UpgradeManager.ApplyUpgradeStateToGame (false);



            ActionDelegateOverride.Invoke(SkillPurchased, data.upgradeType, currentRank + 1);
            
        	SaveManager.GetInstance().currentSaveGame.perkData.NotifyPerksOfNodeBought(data.upgradeType, currentRank + 1);

			cm.normalShards -= cost;

			UpdateUpgradeDescription (data);

			return true;
		}
		
		return false;
	}
}
