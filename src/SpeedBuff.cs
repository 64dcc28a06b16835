/*
 * Has no behavior: its `Start` and `Update` bodies are empty.
 */
using UnityEngine;

public class SpeedBuff : MonoBehaviour
{

	void Start()
	{
		
	}
	
	void Update()
	{
		
	}

}
