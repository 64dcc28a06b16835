using UnityEngine;

/// <summary>
/// Has no behaviour of its own.
/// </summary>
public class RotationDoOnceBehaviour : MonoBehaviour
{

	void Start()
	{

	}

	void Update()
	{

	}
}
