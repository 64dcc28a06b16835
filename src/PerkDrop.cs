/*
 * Styles a perk pickup from its perk type at Start. The numeric value picks one of four rank
 * colour pairs for the background and icon sprites, and the type name picks the icon sprite. The
 * type is then handed on to the AddAvailablePerkOnEnable component.
 */
using UnityEngine;

public class PerkDrop : MonoBehaviour
{
    public AddAvailablePerkOnEnable _addAvailablePerk;

    /// <summary>
    /// _perkIcons receive the sprite name, while the BG and icon lists receive the rank colours.
    /// </summary>
    public tk2dSprite[] _perkIcons;
    public tk2dSprite[] _spriteBGList;
    public tk2dSprite[] _spriteIconList;

    public Color _rank1BGColor;
    public Color _rank1IconColor;
    public Color _rank2BGColor;
    public Color _rank2IconColor;
    public Color _rank3BGColor;
    public Color _rank3IconColor;
    public Color _rank4BGColor;
    public Color _rank4IconColor;

    private PerkType _type;

    /// <summary>
    /// Write-only. It must be set before Start runs, otherwise the default type is used.
    /// </summary>
    public PerkType perkType
    {
        set
        {
            this._type = value;
        }
    }

    // Use this for initialization
    private void Start()
    {
        string perkIconName = string.Empty;
        // Ranks come from thousands: 4000 and up is rank 4, 3000 to 3999 is rank 3, 2000 to 2999
        // is rank 2, and anything lower is rank 1. For example, 3012 takes the rank 3 colours.
        if ((int)this._type >= 4000)
        {
            foreach (tk2dSprite sprite in this._spriteBGList)
            {
                sprite.color = this._rank4BGColor;
            }
            foreach (tk2dSprite sprite in this._spriteIconList)
            {
                sprite.color = this._rank4IconColor;
            }
            // Ranks 2 to 4 derive the icon name through RemoveSuffixFromString with length 3,
            // while rank 1 uses the full type name.
            perkIconName = StringUtilities.RemoveSuffixFromString(this._type.ToString(), 3);
        }
        else if ((int)this._type >= 3000)
        {
            foreach (tk2dSprite sprite in this._spriteBGList)
            {
                sprite.color = this._rank3BGColor;
            }
            foreach (tk2dSprite sprite in this._spriteIconList)
            {
                sprite.color = this._rank3IconColor;
            }
            perkIconName = StringUtilities.RemoveSuffixFromString(this._type.ToString(), 3);
        }
        else if ((int)this._type >= 2000)
        {
            foreach (tk2dSprite sprite in this._spriteBGList)
            {
                sprite.color = this._rank2BGColor;
            }
            foreach (tk2dSprite sprite in this._spriteIconList)
            {
                sprite.color = this._rank2IconColor;
            }
            perkIconName = StringUtilities.RemoveSuffixFromString(this._type.ToString(), 3);
        }
        else
        {
            foreach (tk2dSprite sprite in this._spriteBGList)
            {
                sprite.color = this._rank1BGColor;
            }
            foreach (tk2dSprite sprite in this._spriteIconList)
            {
                sprite.color = this._rank1IconColor;
            }
            perkIconName = this._type.ToString();
        }

        foreach (tk2dSprite sprite in this._perkIcons)
        {
            sprite.SetSprite(perkIconName);
        }


        this._addAvailablePerk._type = this._type;
    }

}
