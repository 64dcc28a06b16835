/*
 * Plays voiceover clips one at a time on a child AudioSource, queuing clips that arrive during
 * playback, and shows localized subtitles timed with Invoke. A pending "EndVoiceover" call marks
 * that something is playing; when it fires, it starts the next queued clip. Speaker highlight
 * sprites either follow the sample loudness for clips decompressed on load, or simply fade in and
 * out. The last ten subtitle keys are kept as history.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using TMPro;
using System.Linq;

public class VoiceoverManager : MonoBehaviour
{
	private const int MAX_VOICEOVER_HISTORY_SIZE = 10;

	public TextMeshPro _subtitleText;
	public FadeEverything _subtitleFadeIn;
	public FadeEverything _subtitleFadeOut;
	public GameObject[] _speakingHighlights;
    public GameObject _highlightsBasicFadeIn;
    public GameObject _highlightsBasicFadeOut;
	public AudioMixerGroup _trapezohedronAudioMixerGroup;
	private AudioSource _audioSource;

	/// <summary>
	/// Keys of the timed subtitle parts, used up in order by ChangeSubtitleText.
	/// </summary>
	Queue<string> _queuedSubtitles = new Queue<string>();
	Queue<AudioClip> _queuedVoiceovers = new Queue<AudioClip>();
	/// <summary>
	/// Delays the fade-in until the first timed part is shown.
	/// </summary>
	private bool _startSubtitlesNextDisplay;
	private tk2dBaseSprite[] _highlightsTk2dSprite;
	float _currentClipLoudness;
	int _samplesDataSize = 1024;
	float[] _currentClipSamplesData;
    private float minAlphaValue = 0.2f;
    private float maxAlphaValue = 0.8f;

	Queue<string> _voiceoverHistory = new Queue<string>();

	void Awake()
	{
		GameUtil.VoiceoverManager = this;

		_audioSource = GetComponentInChildren<AudioSource>();
		_currentClipSamplesData = new float[_samplesDataSize];

		_highlightsTk2dSprite = new tk2dBaseSprite[0];
		foreach (GameObject go in _speakingHighlights)
		{
			// Concat prepends each object's sprites, so the array ends up holding the sprites of
			// all highlight objects.
			_highlightsTk2dSprite = go.GetComponentsInChildren<tk2dBaseSprite>().Concat(_highlightsTk2dSprite).ToArray();
		}
	}

	/// <summary>
	/// CancelInvoke with no name also cancels pending subtitle parts and highlight updates. Turning
	/// the fade object off and on retriggers it.
	/// </summary>
	public void StopAllVoiceovers()
	{
		_queuedVoiceovers.Clear();
		_queuedSubtitles.Clear();

		if (_audioSource != null)
		{
			_audioSource.Stop();
		}
		if (IsInvoking("EndVoiceover"))
		{
			_subtitleFadeIn.gameObject.SetActive(false);
			_subtitleFadeOut.gameObject.SetActive(false);
			_subtitleFadeOut.gameObject.SetActive(true);

			CancelInvoke();
		}				
	}

	public void PlaySubtitles(string subtitleKey, float length)
	{
		_queuedVoiceovers.Clear();
		CancelInvoke();
		_queuedSubtitles.Clear();
		StartSubtitles(subtitleKey);
		// Invoke waits in scaled time, so the length is multiplied by timeScale to match real
		// time. For example, at timeScale 0.5 a length of 10 becomes 5 scaled seconds, which pass
		// in 10 real seconds.
		Invoke("EndVoiceover", length * Time.timeScale);
	}

	private void StartSubtitles(string clipName)
	{
		_voiceoverHistory.Enqueue(clipName);
		while (_voiceoverHistory.Count > MAX_VOICEOVER_HISTORY_SIZE)
		{
			_voiceoverHistory.Dequeue();
		}

		string localizedText = GameUtil.LocalizeText(clipName);
		// The script format is "%" followed by parts joined by '|', each part "suffix>seconds".
		// For example, "%a>0|b>2.5|end>4" shows clipName_a at 0, clipName_b at 2.5 and fades out
		// at 4. Parts must be listed in time order, because the queue is consumed in the order the
		// calls fire. The invariant culture makes '.' the decimal mark.
		if (localizedText.StartsWith("%"))
		{
			_startSubtitlesNextDisplay = true;
			var subtitles = localizedText.Substring(1).Split('|');
			foreach(string subtitle in subtitles)
			{
				var subtitleSplit = subtitle.Split('>');
				string subtitlePart = subtitleSplit[0];
				var subtitleEndTime = float.Parse(subtitleSplit[1], CultureInfo.InvariantCulture);
				if (subtitlePart != "end")
				{
					_queuedSubtitles.Enqueue(clipName + "_" + subtitlePart);
					Invoke("ChangeSubtitleText", subtitleEndTime * Time.timeScale);
				}
				else
				{
					Invoke("EndSubtitleText", subtitleEndTime * Time.timeScale);
				}
			}			
		}
		else
		{
			_startSubtitlesNextDisplay = false;
			_subtitleFadeIn.gameObject.SetActive(false);
			_subtitleFadeIn.gameObject.SetActive(true);
			_subtitleText.text = GameUtil.LocalizeText(clipName);
		}
	}

	/// <summary>
	/// A null clip is ignored. A clip plays at once when nothing is pending or when overrideQueue
	/// is set, which also drops the queue. Otherwise it is queued, unless the third argument is
	/// true, in which case it is dropped.
	/// </summary>
	public void PlayVoiceover(AudioClip clip, bool overrideQueue, bool queueNeedsToBeEmpty)
	{
		if (clip == null) { return; }
		if (!IsInvoking("EndVoiceover") || overrideQueue)
		{
			if (overrideQueue)
			{
				_queuedVoiceovers.Clear();
			}
			// Cancels the previous clip's subtitle parts, highlight updates and scheduled end.
			CancelInvoke();
			_queuedSubtitles.Clear();
			_audioSource.outputAudioMixerGroup = _trapezohedronAudioMixerGroup;
			_audioSource.clip = clip;
			_audioSource.Play();
			if (clip.loadType == AudioClipLoadType.DecompressOnLoad)
			{
				InvokeRepeating("UpdateHighlights", 0f, 0.025f * Time.timeScale);
			}
			else
			{
				_highlightsBasicFadeIn.SetActive(true);
				_highlightsBasicFadeOut.SetActive(false);
			}
			StartSubtitles(clip.name);
			Invoke("EndVoiceover", clip.length * Time.timeScale);
		}
		else
		{
			if (!queueNeedsToBeEmpty)
			{
				_queuedVoiceovers.Enqueue(clip);
			}
		}
	}

	/// <summary>
	/// Each call shows one queued part, and only the first part of a script triggers the fade-in.
	/// </summary>
	private void ChangeSubtitleText()
	{
		if (_queuedSubtitles.Count > 0)
		{
			if (_startSubtitlesNextDisplay)
			{
				_startSubtitlesNextDisplay = false;
				_subtitleFadeIn.gameObject.SetActive(false);
				_subtitleFadeIn.gameObject.SetActive(true);
			}

			var subtitle = _queuedSubtitles.Dequeue();
			string localizedSubtitle = GameUtil.LocalizeText(subtitle);
			_subtitleText.text = localizedSubtitle;
		}
	}

	private void EndSubtitleText()
	{
		if (_audioSource.clip != null && _audioSource.clip.loadType != AudioClipLoadType.DecompressOnLoad)
		{
			_highlightsBasicFadeIn.SetActive(false);
			_highlightsBasicFadeOut.SetActive(true);
		}
		_subtitleFadeOut.gameObject.SetActive(false);
		_subtitleFadeOut.gameObject.SetActive(true);
	}

	/// <summary>
	/// Cancelling the pending end first makes IsInvoking false, so the next queued clip plays
	/// immediately.
	/// </summary>
	public void EndVoiceover()
	{
		CancelInvoke("EndVoiceover");
		if (_audioSource.clip != null)
		{
			if (_audioSource.clip.loadType == AudioClipLoadType.DecompressOnLoad)
			{
				CancelInvoke("UpdateHighlights");
			}
			else
			{
				_highlightsBasicFadeIn.SetActive(false);
				_highlightsBasicFadeOut.SetActive(true);
			}
		}
		if (_queuedVoiceovers.Count > 0)
		{
			var clip = _queuedVoiceovers.Dequeue();
			PlayVoiceover(clip, false, false);
		}
		else
		{
			_subtitleFadeOut.gameObject.SetActive(false);
			_subtitleFadeOut.gameObject.SetActive(true);
			_audioSource.clip = null;
		}
	}

	void UpdateHighlights()
	{
		if (_audioSource.clip == null)
		{
			return;
		}
		if (_audioSource.timeSamples >= _audioSource.clip.samples)
		{
			return;
		}
		// Reads 1024 samples starting at the playback position and takes the highest sample as the
		// loudness.
		_audioSource.clip.GetData(_currentClipSamplesData, _audioSource.timeSamples);
		_currentClipLoudness = 0;
		foreach (float data in _currentClipSamplesData)
		{
			if (data > _currentClipLoudness)
			{
				_currentClipLoudness = data;
			}
        }

        // For example, a peak of 0.4 gives an alpha of 0.5, and any peak above 0.8 gives 0.8.
        float newAlphaValue = _currentClipLoudness > maxAlphaValue ? maxAlphaValue : _currentClipLoudness / maxAlphaValue;
		foreach (tk2dBaseSprite highlight in _highlightsTk2dSprite)
		{
			// A rise of more than a quarter of the current alpha moves by up to 0.15, and anything
			// else by up to 0.02. The moved value then becomes the target for the next sprite.
			if (newAlphaValue - highlight.color.a > highlight.color.a * 0.25f)
			{
				newAlphaValue = Mathf.MoveTowards(highlight.color.a, newAlphaValue, 0.15f);
			}
			else
			{
				newAlphaValue = Mathf.MoveTowards(highlight.color.a, newAlphaValue, 0.02f);
			}
            highlight.color = new Color(highlight.color.r, highlight.color.g, highlight.color.b, newAlphaValue);
        }
	}

	public Queue<string> voiceoverHistory
	{
		get
		{
			return _voiceoverHistory;
		}
	}
}
