/*
 * Opens the pause screen's credits view each time this object becomes enabled.
 */
using UnityEngine;

public class ShowCredits : MonoBehaviour 
{
    private void OnEnable()
    {
        PauseScreen.GetInstance().ShowCredits();
    }
}
