/*
 * Writes the options file each time this component or its object is disabled.
 */
using UnityEngine;

public class SaveOptionsOnDisable : MonoBehaviour 
{
    private void OnDisable()
    {
        SaveManager.GetInstance().SaveOptionsFile();
    }
}
