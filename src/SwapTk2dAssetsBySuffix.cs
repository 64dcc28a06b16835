/*
 * Switches each child tk2dSprite to the sprite in its own collection named like its current sprite
 * plus _suffix, and returns how many were switched.
 */
using UnityEngine;

public class SwapTk2dAssetsBySuffix : MonoBehaviour
{
    public string _suffix = "_suffix";

    public int SwapAssets()
    {
        int swapped = 0;
        tk2dSprite[] sprites = GetComponentsInChildren<tk2dSprite>();
        foreach(var elem in sprites)
        {
            var id = elem.Collection.GetSpriteIdByName(elem.CurrentSprite.name + _suffix, -1);
            // Sprites with no suffixed match keep their current sprite and are not counted.
            if(id != -1)
            {
                elem.SetSprite(id);
                swapped++;
            }
        }
        return swapped;
    }
}
