/*
 * Stores a base sprite and its highlight sprite. Setting them deactivates any child of the base
 * sprite whose name is the base object's name followed by "_HL".
 */
using UnityEngine;

public class SpriteHighlight : MonoBehaviour
{
	public tk2dBaseSprite Sprite
	{
		get
		{
			return _sprite;
		}
	}

	public tk2dBaseSprite Sprite_HL
	{
		get
		{
			return _sprite_HL;
		}
	}

	private tk2dBaseSprite _sprite;
	private tk2dBaseSprite _sprite_HL;

	public void SetSpriteComponents(tk2dBaseSprite sprite, tk2dBaseSprite sprite_HL)
	{
		_sprite = sprite;
		_sprite_HL = sprite_HL;
		DestroyChildren();
	}

	public void DestroyChildren()
	{
		// Sprite stays null until SetSpriteComponents has assigned it.
		for (int i = 0; i < Sprite.transform.childCount; i++)
		{
			if (Sprite.transform.GetChild(i).transform.name == Sprite.gameObject.name + "_HL")
			{
				Sprite.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}
}
