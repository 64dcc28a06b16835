/*
 * When the menu entry is activated, loads _levelName through LevelLoader with an empty transition
 * name.
 */
using UnityEngine;

public class ChangeLevelMenuAction : BaseMenuAction
{
    public string _levelName;

    public override void Activate() {
        LevelLoader.GetInstance().CleanLoadLevel(_levelName, string.Empty);
    }
}
