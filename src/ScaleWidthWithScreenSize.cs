/*
 * At start, multiplies the X scale by the target aspect ratio divided by the native one. For
 * example, a 16:10 target over a 16:9 native gives 1.6 / 1.778, about 0.9 times the initial width;
 * Y and Z are unchanged.
 */
using UnityEngine;

public class ScaleWidthWithScreenSize : MonoBehaviour
{
    private void Start()
    {
        var camera = GameUtil.UICamera.GetComponentInParent<tk2dCamera>();
        var targetResolution = camera.TargetResolution;
        var nativeResolution = camera.NativeResolution;

        var initialScale = transform.localScale;

        var scale = (targetResolution.x / targetResolution.y) / (nativeResolution.x / nativeResolution.y) * initialScale.x;
        transform.localScale = new Vector3(scale, initialScale.y, initialScale.z);
    }
}
