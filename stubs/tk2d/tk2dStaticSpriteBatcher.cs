// Stand-in for the tk2d 2D sprite package (static sprite batching); not the package's code.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One sprite merged into a batch: its sprite, colour and placement relative to the batcher.</summary>
[Serializable]
public class tk2dBatchedSprite
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 position = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 localScale = Vector3.one;
}

/// <summary>
/// Many sprites merged into one mesh. AwakeBuild makes the mesh once: four corner vertices per
/// batched sprite (its bounds, placed relative to the batcher) with the sprite's colour on each.
/// </summary>
public class tk2dStaticSpriteBatcher : MonoBehaviour
{
	public tk2dBatchedSprite[] batchedSprites = new tk2dBatchedSprite[0];

	/// <summary>Name of the recolouring group the room recolouring puts this batch in ("" for none).</summary>
	public string recolorGroup = "";

	private Mesh _mesh;

	/// <summary>Builds the batch mesh if it was not built yet.</summary>
	public void AwakeBuild()
	{
		if (_mesh != null)
		{
			return;
		}
		List<Vector3> vertices = new List<Vector3>();
		List<Color32> colors = new List<Color32>();
		if (batchedSprites != null)
		{
			foreach (tk2dBatchedSprite bs in batchedSprites)
			{
				if (bs == null || bs.spriteCollection == null || bs.spriteCollection.spriteDefinitions == null
					|| bs.spriteId < 0 || bs.spriteId >= bs.spriteCollection.spriteDefinitions.Length
					|| bs.spriteCollection.spriteDefinitions[bs.spriteId] == null)
				{
					continue;
				}
				Bounds b = bs.spriteCollection.spriteDefinitions[bs.spriteId].GetBounds();
				Vector3[] corners =
				{
					new Vector3(b.min.x, b.min.y, b.center.z),
					new Vector3(b.max.x, b.min.y, b.center.z),
					new Vector3(b.min.x, b.max.y, b.center.z),
					new Vector3(b.max.x, b.max.y, b.center.z)
				};
				foreach (Vector3 c in corners)
				{
					vertices.Add(bs.position + bs.rotation * Vector3.Scale(c, bs.localScale));
					colors.Add(bs.color);
				}
			}
		}
		_mesh = new Mesh();
		_mesh.vertices = vertices.ToArray();
		_mesh.colors32 = colors.ToArray();
	}

	/// <summary>The batch mesh, or null before AwakeBuild.</summary>
	public Mesh GetMesh()
	{
		return _mesh;
	}

	/// <summary>Gives the mesh new vertex colours, one per vertex.</summary>
	public void UpdateColor(List<Color32> colors)
	{
		if (_mesh != null && colors != null)
		{
			_mesh.colors32 = colors.ToArray();
		}
	}
}
