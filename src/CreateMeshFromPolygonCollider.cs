/*
 * Builds a flat mesh from a 2D polygon collider's points, triangulated, tinted white and UV-mapped
 * across the collider's bounds. A MeshRenderer and MeshFilter are added if absent, and an existing
 * shared mesh is rewritten in place.
 */
using UnityEngine;

public class CreateMeshFromPolygonCollider : MonoBehaviour
{
	[HideInInspector]
	public int _creatingObjectInstanceID;
	public bool _leaveColliderEnabled;

	[HideInInspector]
	public string _assetDatapath = string.Empty;

	/// <summary>
	/// Dropping the filter's mesh makes the next CreateMesh start from a new Mesh rather than
	/// rewriting the old one.
	/// </summary>
	public void Reinitialize()
	{
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();

		if (filter != null)
		{
			filter.mesh = null;
		}
	}

	public void CreateMesh(bool generateAsset = true, PolygonCollider2D polygon = null)
	{
		if (polygon == null)
		{
			polygon = GetComponent<PolygonCollider2D>();
		}

		if (polygon == null)
		{
			return;
		}

		// The collider is switched on while its bounds are read. At the end it stays on only if it
		// was on before and _leaveColliderEnabled is set.
		bool wasEnabled = polygon.enabled;
		polygon.enabled = true;
		Bounds bounds = polygon.bounds;
		// World bounds are brought into local space, with extents divided by the lossy scale, so
		// they match the local points used for UVs.
		bounds.center = transform.InverseTransformPoint(bounds.center);
		bounds.extents = new Vector3(bounds.extents.x / transform.lossyScale.x, bounds.extents.y / transform.lossyScale.y, bounds.extents.z / transform.lossyScale.z);

		MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();

		if (renderer == null)
		{
			renderer = gameObject.AddComponent<MeshRenderer>();
		}

		if (filter == null)
		{
			filter = gameObject.AddComponent<MeshFilter>();
		}

		Mesh meshCreated = filter.sharedMesh == null ? new Mesh() : filter.sharedMesh;


		Triangulator tr = new Triangulator(polygon.points);
		int[] indices = tr.Triangulate();

		Vector3[] vertices = new Vector3[polygon.points.Length];
		Vector2[] uvs = new Vector2[polygon.points.Length];

		for (int i = 0; i < polygon.points.Length; i++)
		{
			vertices[i] = polygon.points[i] + polygon.offset;
			// Maps the bounds onto 0..1: a vertex at center.x - extents.x gets u = 0.5 * -1 + 0.5
			// = 0, and one at center.x + extents.x gets 1.
			uvs[i] = new Vector2(
				0.5f * (vertices[i].x - bounds.center.x) / bounds.extents.x + 0.5f,
				0.5f * (vertices[i].y - bounds.center.y) / bounds.extents.y + 0.5f);
		}

		// Clearing first stops old triangle indices from pointing past a shorter new vertex array.
		meshCreated.Clear();
		meshCreated.vertices = vertices;
		meshCreated.triangles = indices;
		meshCreated.uv = uvs;

		Color[] colors = new Color[polygon.points.Length];
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = Color.white;
		}

		meshCreated.colors = colors;

		meshCreated.RecalculateBounds();
		meshCreated.RecalculateNormals();

		filter.sharedMesh = meshCreated;

		polygon.enabled = _leaveColliderEnabled && wasEnabled;
	}
}
