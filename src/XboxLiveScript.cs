using UnityEngine;

/// <summary>
/// Draws a fixed debug label on the online-service screen through the immediate-mode GUI.
/// </summary>
public class XboxLiveScript : MonoBehaviour 
{
	string debugText = string.Empty;

	// Use this for initialization
	void Start() {
	}
	
	// Update
	void Update() {
	}

	// Debug Info
	void OnGUI() {
		// Redrawn on every GUI event, in a 300x50 box 10 pixels from the top-left corner.
		GUI.Label(new Rect(10, 10, 300, 50), debugText);
	}
}
