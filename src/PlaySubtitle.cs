/*
 * Shows a localized subtitle through VoiceoverManager when enabled, optionally after _delay. On
 * disable it clears all voiceovers if the subtitle is still pending or still inside its display
 * window.
 */
using UnityEngine;

public class PlaySubtitle : MonoBehaviour
{
	public string _subtitleKey;
	public float _delay;
	float _startTime;
	public float _displayLength = 10f;

	private void OnEnable()
	{
		if (_delay > 0f)
		{
			Invoke("StartSubtitle", _delay);
		}
		else
		{
			StartSubtitle();
		}
	}
	
	private void OnDisable()
	{
		// For example, with a display length of 10, a start at 5s and a disable at 12s, 7 is less
		// than 10, so everything is stopped, including voiceovers other than this subtitle.
		if (Time.timeSinceLevelLoad - this._startTime < this._displayLength || base.IsInvoking("StartSubtitle"))
		{
			base.CancelInvoke();
			GameUtil.VoiceoverManager.StopAllVoiceovers();
		}
	}

	private void StartSubtitle()
	{
		this._startTime = Time.timeSinceLevelLoad;
		GameUtil.VoiceoverManager.PlaySubtitles(this._subtitleKey, this._displayLength);
	}
}
