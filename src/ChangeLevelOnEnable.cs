/*
 * Each time this object is enabled, loads _levelName ("StartMenu" by default) through LevelLoader
 * using _transitionName.
 */
using UnityEngine;

public class ChangeLevelOnEnable : MonoBehaviour
{
    public string _levelName = "StartMenu";
    public string _transitionName = string.Empty;

    private void OnEnable()
    {
        LevelLoader.GetInstance().CleanLoadLevel(_levelName, _transitionName);
    }
}
