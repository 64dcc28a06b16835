/*
 * After each frame's updates, scales the quad to 110% of the light camera's screen extents, with a
 * z scale of -1.
 */
using UnityEngine;

public class LightCatcherQuad : MonoBehaviour
{
	public tk2dCamera lightCamera;
	private Vector3 _quadScale = Vector3.one;

	void LateUpdate()
	{
		_quadScale = lightCamera.ScreenExtents.size;
		_quadScale *= 1.1f;
		_quadScale.z = -1f;
		transform.localScale = _quadScale;
	}
}
