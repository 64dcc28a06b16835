/*
 * Resumes the game through the PauseScreen singleton each time this component is enabled.
 */
using UnityEngine;

public class UnpauseOnEnable : MonoBehaviour {

    void OnEnable() {
        PauseScreen.GetInstance().ResumeGame();
    }
}
