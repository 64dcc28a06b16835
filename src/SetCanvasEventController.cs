/*
 * In Start, points this object's own Canvas at the game's UI camera.
 */
using UnityEngine;

public class SetCanvasEventController : MonoBehaviour 
{
    void Start()
    {
        GetComponent<Canvas>().worldCamera = GameUtil.UICamera;
    }
}
