/*
 * In Awake, points the assigned canvas at the game's UI camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetCanvasCameraToUI : MonoBehaviour
{
    public Canvas _canvas;

    private void Awake()
    {
        _canvas.worldCamera = GameUtil.UICamera;
    }
}
