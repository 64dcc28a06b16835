/*
 * Runs only in edit mode: Start disables the component once the game is playing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LinkLineRendererToPolygonCollider : MonoBehaviour
{
	public PolygonCollider2D _polygonCollider;
	public LineRenderer _lineRenderer;
	// Use this for initialization
	void Start()
	{
		if (Application.isPlaying)
		{
			enabled = false;
		}
	}
}
