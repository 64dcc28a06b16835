/*
 * Menu action that passes its configured video name to the pause screen's VideoRequest listeners.
 */
using UnityEngine;

public class PlayVideoMenuAction : BaseMenuAction 
{
    public string _videoName;

    public override void Activate()
    {
        PauseScreen.GetInstance().RequestVideo(_videoName);
    }
}
