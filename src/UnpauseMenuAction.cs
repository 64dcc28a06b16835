/*
 * A menu action that resumes the game through the PauseScreen singleton when activated.
 */
using UnityEngine;

public class UnpauseMenuAction : BaseMenuAction
{
    public override void Activate()
    {
        PauseScreen.GetInstance().ResumeGame();
    }
}
