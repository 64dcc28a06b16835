/*
 * Shows RoomBundleCache's bundle count and bundle names on a text field, followed by up to fifty
 * timestamped lines passed to the static Log method. Log does nothing until an instance has run
 * Awake. The latest instance to wake receives all messages, and the oldest line is dropped once
 * the queue exceeds fifty.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ShowCachedRoomBundles : MonoBehaviour
{
	public TMP_Text _text;

	static string _log;
	static ShowCachedRoomBundles _instance;
	Queue<string> _logs = new Queue<string>();

	public void Awake()
	{
		_instance = this;
		UpdateText();
	}

    void AddLog(ref string log)
    {
		_logs.Enqueue(Time.realtimeSinceStartup.ToString("N4") + " | " + log);
		if (_logs.Count > 50)
        {
			_logs.Dequeue();
        }
		UpdateText();
	}

	public static void Log(string log)
    {
		if(_instance)
        {
			_instance.AddLog(ref log);
        }
    }

	void UpdateText()
    {
        _text.text = "Number cached bundles: " + RoomBundleCache.GetInstance().NumberCachedBundles() + " " + RoomBundleCache.GetInstance().GetBundlesNames() + "\n";
		foreach(var log in _logs)
        {
			_text.text += "\n" +log;
        }
	}
}
