/*
 * Each physics step, writes a value that bounces between 0 and _pingPongLength to a material float
 * while the renderer is enabled. The material instance is destroyed with the component.
 */
using UnityEngine;

public class PushPingPongTimeToShader : MonoBehaviour
{
	float _elapsedTime;
	public float _pingPongLength = 1f;
	public float _timeModifier = 1f;
	public string _shaderValue = "_ShoreTreshold";
	public bool _useSmoothstep = true;
	
	void OnDestroy()
	{
		if (GetComponent<Renderer>() != null)
		{
			DestroyImmediate(GetComponent<Renderer>().material);
		}
	}

	void FixedUpdate()
	{
		// With smoothstep, the bounce runs over 0..1 and is eased into 0.._pingPongLength: a ping
		// of 0.5 with length 2 gives 1, and motion slows near both ends.
		float ping = Mathf.PingPong(_elapsedTime * _timeModifier, _useSmoothstep ? 1f : _pingPongLength);
		if (_useSmoothstep)
		{
			ping = Mathf.SmoothStep(0, _pingPongLength, ping);
		}
		if (GetComponent<Renderer>().enabled)
		{
			GetComponent<Renderer>().material.SetFloat(_shaderValue, ping);
		}
		_elapsedTime += Time.fixedDeltaTime;
	}
}
