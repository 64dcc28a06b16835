/*
 * Each frame moves a running frame time 10% toward the latest unscaled delta, then shows it in
 * milliseconds, as frames per second, and with the heap size.
 */
using TMPro;
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
	public TMP_Text _text;
	float _fps;
	float _msec;
	float _deltaTime = 0.0f;

	void Update()
	{
		_deltaTime += (Time.unscaledDeltaTime - _deltaTime) * 0.1f;

		if (Time.deltaTime > 0)
        {
			_msec = Mathf.Round(_deltaTime * 1000.0f);
			_fps = Mathf.Round(1.0f / _deltaTime);
			_text.text = string.Format("{0:0.0} ms ({1:0.} fps)", _msec, _fps) + " | heap: " + System.GC.GetTotalMemory(false);
		}
	}
}
