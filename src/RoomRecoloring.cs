/*
 * Rebuilds the list of recolour groups for everything under this object, inactive children
 * included. Sprites are grouped by their sprite definition's recolor group name, and static sprite
 * batchers by their own recolor group field. Items with an empty group name or tagged
 * "WantsNoColor" are left out. Each group name appears once, holding both its sprites and its
 * batches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoomRecoloring : MonoBehaviour
{
	[Serializable]
	public class RecolorGroup
	{
		public string recolorGroup;

		public List<tk2dBaseSprite> sprites = new List<tk2dBaseSprite>();

		public List<tk2dStaticSpriteBatcher> spriteBatches = new List<tk2dStaticSpriteBatcher>();
	}

	public List<RecolorGroup> _recolorGroups = new List<RecolorGroup>();

	public void UpdateRoomRecoloring()
	{
		_recolorGroups.Clear();
		tk2dBaseSprite[] componentsInChildren = GetComponentsInChildren<tk2dBaseSprite>(true);
		foreach (tk2dBaseSprite tk2dBaseSprite in componentsInChildren)
		{
			string text;
			tk2dSpriteDefinition spriteDefinition = null;
			// The id is range-checked before GetCurrentSpriteDef. If it is out of range, or no
			// definition comes back, the sprite's full hierarchy path is logged and the sprite is
			// skipped.
			if (tk2dBaseSprite.spriteId >= 0 && tk2dBaseSprite.spriteId < tk2dBaseSprite.Collection.spriteDefinitions.Length)
			{
				spriteDefinition = tk2dBaseSprite.GetCurrentSpriteDef();
			}
			if (spriteDefinition == null)
			{
				string text2 = tk2dBaseSprite.gameObject.name;
				Transform transform = tk2dBaseSprite.transform.parent;
				while (transform != null)
				{
					text2 = transform.gameObject.name + "/" + text2;
					transform = transform.parent;
				}
				UnityEngine.Debug.LogError("Error in sprite " + text2);
				continue;
			}
			text = spriteDefinition.recolorGroup;
			if (!(text != string.Empty) || !(text != string.Empty) || !(tk2dBaseSprite.gameObject.tag != "WantsNoColor"))
			{
				continue;
			}
			// Groups are matched by name with a linear search, so the first sprite or batch with a
			// new name creates the group and later ones append to it.
			RecolorGroup recolorGroup = _recolorGroups.Find((RecolorGroup p) => p.recolorGroup == text);
			if (recolorGroup == null)
			{
				recolorGroup = new RecolorGroup();
				recolorGroup.recolorGroup = text;
				_recolorGroups.Add(recolorGroup);
			}
			recolorGroup.sprites.Add(tk2dBaseSprite);
		}
		tk2dStaticSpriteBatcher[] componentsInChildren2 = GetComponentsInChildren<tk2dStaticSpriteBatcher>(true);
		tk2dStaticSpriteBatcher[] array = componentsInChildren2;
		foreach (tk2dStaticSpriteBatcher tk2dStaticSpriteBatcher in array)
		{
			// Batchers with no batched sprites are skipped before their group name is checked.
			if (tk2dStaticSpriteBatcher.batchedSprites == null || tk2dStaticSpriteBatcher.batchedSprites.Length <= 0)
			{
				continue;
			}
			string recolorGroup2 = tk2dStaticSpriteBatcher.recolorGroup;
			if (!(recolorGroup2 != string.Empty) || !(recolorGroup2 != string.Empty) || !(tk2dStaticSpriteBatcher.gameObject.tag != "WantsNoColor"))
			{
				continue;
			}
			RecolorGroup recolorGroup3 = _recolorGroups.Find((RecolorGroup p) => p.recolorGroup == recolorGroup2);
			if (recolorGroup3 == null)
			{
				recolorGroup3 = new RecolorGroup();
				recolorGroup3.recolorGroup = recolorGroup2;
				_recolorGroups.Add(recolorGroup3);
			}
			recolorGroup3.spriteBatches.Add(tk2dStaticSpriteBatcher);
		}
	}
}
