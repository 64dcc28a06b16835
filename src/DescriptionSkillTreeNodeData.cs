/*
 * Builds skill tree node text from localization keys of the form
 * "SkillTree.<locNodePrefix>.<part>". Title and description add ".Corrupted" when the node's
 * flavor is EMBRACE.
 */
using SmartLocalization;
using UnityEngine;

public class DescriptionSkillTreeNodeData : BaseSkillTreeNodeData
{
    public string locNodePrefix;

    public override string GetTitleString()
    {
        string locKey = "SkillTree." + locNodePrefix + ".Title";
        if(_flavorType == FlavorType.EMBRACE)
        {
            locKey += ".Corrupted";
        }
        return GameUtil.LocalizeText(locKey);
    }

    public override string GetDescriptionString()
    {
        string locKey = "SkillTree." + locNodePrefix + ".Description";
        if (_flavorType == FlavorType.EMBRACE)
        {
            locKey += ".Corrupted";
        }
        return GameUtil.LocalizeText(locKey);
    }

    /// <summary>
    /// Flavor keys depend on the flavor type: ".Flavor", ".Flavor.Embrace" or ".Flavor.Resist". The
    /// key is checked with HasKey first, so a missing entry falls back to the base flavor text and
    /// is not looked up. Any other flavor value leaves the key empty.
    /// </summary>
    public override string GetFlavorString()
    {
        string flavor = string.Empty;
        switch(_flavorType)
        {
            case FlavorType.NONE:
                flavor = "SkillTree." + locNodePrefix + ".Flavor";
                break;
            case FlavorType.EMBRACE:
                flavor = "SkillTree." + locNodePrefix + ".Flavor.Embrace";
                break;
            case FlavorType.RESIST:
                flavor = "SkillTree." + locNodePrefix + ".Flavor.Resist";
                break;
        }
        if(LanguageManager.Instance.HasKey(flavor))
        {
            return LanguageManager.Instance.GetTextValue(flavor);
        }
        else
        {
            return base.GetFlavorString();
        }
    }
}
