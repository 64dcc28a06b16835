/*
 * Shows one of two object groups according to the video options. It applies the choice at Start,
 * optionally on each enable, and on every video settings change reported while the component is
 * enabled.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticleQualityToggle : MonoBehaviour
{
	public GameObject[] _EnableOnLowQuality;

	public GameObject[] _DisableOnLowQuality;

	public bool _toggleOnEnable = true;

	private void Start()
	{
		ToggleObjects();
	}

	private void OnEnable()
	{
		SaveManager.GetInstance().saveOptions.VideoSettingsChangedDelegate += VideoSettingsChanged;
		if (_toggleOnEnable)
		{
			ToggleObjects();
		}
	}

	private void OnDisable()
	{
		SaveManager.GetInstance().saveOptions.VideoSettingsChangedDelegate -= VideoSettingsChanged;
	}

	private void ToggleObjects()
	{
		// With particle effects off, both groups are hidden; otherwise a master texture limit of 1
		// shows the first group and any other value shows the second.
		bool flag = ((!SaveManager.GetInstance().saveOptions.enableParticleEffects) ? false : (QualitySettings.masterTextureLimit == 1));
		for (int i = 0; i < _EnableOnLowQuality.Length; i++)
		{
			if (_EnableOnLowQuality[i] != null)
			{
				_EnableOnLowQuality[i].SetActive(flag);
			}
		}
		flag = ((!SaveManager.GetInstance().saveOptions.enableParticleEffects) ? false : (!(QualitySettings.masterTextureLimit == 1)));
		for (int j = 0; j < _DisableOnLowQuality.Length; j++)
		{
			if (_DisableOnLowQuality[j] != null)
			{
				_DisableOnLowQuality[j].SetActive(flag);
			}
		}
	}

	private void VideoSettingsChanged()
	{
		ToggleObjects();
	}
}
