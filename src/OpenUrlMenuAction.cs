/*
 * Opens _url through Application.OpenURL when the menu item is activated.
 */
using UnityEngine;

public class OpenUrlMenuAction : BaseMenuAction
{
    public string _url = "www.game-site.example";

    public override void Activate()
    {
        Application.OpenURL(_url);
    }
}
