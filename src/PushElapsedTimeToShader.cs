/*
 * Each physics step, writes _elapsedTime * _timeModifier + _offset to a material float while the
 * renderer is enabled. OnEnable restarts the clock at zero and writes at once, and OnDestroy
 * destroys the material instance.
 */
using UnityEngine;

public class PushElapsedTimeToShader : MonoBehaviour
{
	public float _offset;
	float _elapsedTime;
	public float _timeModifier = 1f;
	public string _shaderValue = "_ElapsedTime";

	void OnEnable()
	{
		_elapsedTime = 0f;
		FixedUpdate();
	}

	void OnDestroy()
	{

		if (GetComponent<Renderer>() != null)
		{
			DestroyImmediate(GetComponent<Renderer>().material);
		}
	}

	void FixedUpdate()
	{
		if (GetComponent<Renderer>().enabled)
		{
			GetComponent<Renderer>().material.SetFloat(_shaderValue, _elapsedTime * _timeModifier + _offset);
		}
		_elapsedTime += Time.fixedDeltaTime;
	}
}
