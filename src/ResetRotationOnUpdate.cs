using UnityEngine;

public class ResetRotationOnUpdate : MonoBehaviour 
{

	// Update is called once per frame
	void LateUpdate () 
	{
		// Runs in LateUpdate, so the world rotation is identity after the other updates have run.
		transform.rotation = Quaternion.identity;
	}
}
