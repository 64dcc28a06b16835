// Stand-in for the tk2d 2D sprite package (sprite collections and definitions); not the package's code.
using System;
using UnityEngine;

/// <summary>
/// One sprite of a collection: its name, its local bounds (trimmed and untrimmed, each stored as
/// { center, size }), its texel size and the material it draws with.
/// </summary>
[Serializable]
public class tk2dSpriteDefinition
{
	[Serializable]
	public class AttachPoint
	{
		public string name = "";
		public Vector3 position = Vector3.zero;
		public float angle = 0f;
	}

	public string name = "";

	/// <summary>{ center, size } of the trimmed sprite, in local units.</summary>
	public Vector3[] boundsData = new Vector3[] { Vector3.zero, Vector3.zero };

	/// <summary>{ center, size } of the sprite before trimming, in local units.</summary>
	public Vector3[] untrimmedBoundsData = new Vector3[] { Vector3.zero, Vector3.zero };

	/// <summary>Size of one texel in local units.</summary>
	public Vector2 texelSize = new Vector2(0.01f, 0.01f);

	public Material material;

	public AttachPoint[] attachPoints = new AttachPoint[0];

	/// <summary>Name of the recolouring group the room recolouring puts this sprite in ("" for none).</summary>
	public string recolorGroup = "";

	public Bounds GetBounds()
	{
		return MakeBounds(boundsData);
	}

	public Bounds GetUntrimmedBounds()
	{
		return MakeBounds(untrimmedBoundsData);
	}

	private static Bounds MakeBounds(Vector3[] data)
	{
		if (data == null || data.Length < 2)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		return new Bounds(data[0], data[1]);
	}
}

/// <summary>
/// A named set of sprite definitions; a sprite refers to one of them by index (its sprite id).
/// </summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public string spriteCollectionName = "";

	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	/// <summary>Readies the collection for use. Definitions are read directly, so nothing is prepared.</summary>
	public void Init()
	{
	}

	/// <summary>Id of the first sprite with that name, or -1 when there is none.</summary>
	public int GetSpriteIdByName(string name)
	{
		return GetSpriteIdByName(name, -1);
	}

	/// <summary>Id of the first sprite with that name, or defaultValue when there is none.</summary>
	public int GetSpriteIdByName(string name, int defaultValue)
	{
		if (name == null || spriteDefinitions == null)
		{
			return defaultValue;
		}
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
			{
				return i;
			}
		}
		return defaultValue;
	}

}
