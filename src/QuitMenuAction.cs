/*
 * Menu action that logs the attempt and asks the application to quit.
 */
using UnityEngine;

public class QuitMenuAction : BaseMenuAction 
{
    public override void Activate()
    {
        Debug.Log("Attempted to quit game");
        Application.Quit();
    }
}
