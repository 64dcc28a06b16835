/*
 * Blends the LUT intensity of a set of target sections between 0 and 1 along an animation curve
 * whenever the active flag changes. Once the blend reaches its end, it swaps the active and
 * inactive LUT textures on a second set of transition sections. Awake resolves each configured
 * object through RegionGenerator's cached equivalent and builds both section arrays before any
 * Update runs. The timer in Update is the state shared between the blend and the swap, and
 * SetEffective commits the swap.
 */
using UnityEngine;

public class ChangeSectionLut : MonoBehaviour
{
	public GameObject[] _targetSectionObjects;
	public GameObject[] _transitionSectionObjects;

	public Texture2D _activeLut;
	public Texture2D _inactiveLut;

	public bool _isActive;
	public AnimationCurve _changeCurve;

	/// <summary>
	/// Position along the curve, kept between 0 and the time of the curve's last key.
	/// </summary>
	float _changeTimer;
	/// <summary>
	/// Last state applied to the transition sections; Update only works while this differs from
	/// _isActive.
	/// </summary>
	bool _isEffective;

	SectionRecoloring[] _targetSections;
	SectionRecoloring[] _transitionSections;

	public bool isActive
	{
		set
		{
			_isActive = value;
		}
	}

	public void Awake()
	{
		_targetSections = new SectionRecoloring[_targetSectionObjects.Length];
		_transitionSections = new SectionRecoloring[_transitionSectionObjects.Length];

		for (int i = 0; i < _targetSectionObjects.Length; i++)
		{
			// Each object must have a SectionRecoloring somewhere beneath it, including inactive
			// children, or indexing [0] throws.
			_targetSections[i] = RegionGenerator.GetCachedEquivalent(_targetSectionObjects[i]).GetComponentsInChildren<SectionRecoloring>(true)[0];
		}

		for (int i = 0; i < _transitionSectionObjects.Length; i++)
		{
            _transitionSections[i] = RegionGenerator.GetCachedEquivalent(_transitionSectionObjects[i]).GetComponentsInChildren<SectionRecoloring>(true)[0];
		}

		foreach (var section in _targetSections)
		{
			// With manual updates on, target sections depend on Update here to set their
			// intensity.
			section._manualLutUpdate = true;
			section._lutIntensity = _isActive ? 1 : 0;
		}

		SetEffective(_isActive);
	}

	public void Update()
	{
		if(_isActive != _isEffective)
		{
			// The blend lasts as long as the curve. If the last key is at 2, going active from 0
			// takes about 2 seconds.
			float time = _changeCurve.keys[_changeCurve.length - 1].time;
			if(_isActive)
			{
				if(_changeTimer < time)
				{
					_changeTimer = Mathf.MoveTowards(_changeTimer, time, Time.deltaTime);
				}
				else
				{
					// SetEffective runs on the frame after the timer reaches the end, so that
					// frame still applies the final curve value below.
					SetEffective(true);
				}
			}
			else
			{
				if(_changeTimer > 0)
				{
					_changeTimer = Mathf.MoveTowards(_changeTimer, 0, Time.deltaTime);
				}
				else
				{
					SetEffective(false);
				}
			}

			float value = _changeCurve.Evaluate(_changeTimer);
			foreach(var section in _targetSections)
			{
				section._lutIntensity = value;
			}
		}
	}

	void SetEffective(bool isEffective)
	{
		_isEffective = isEffective;

		// Only a LUT equal to the opposite texture is replaced, so transition sections using other
		// LUTs keep them.
		foreach(var section in _transitionSections)
		{
			if(_isEffective)
			{
				if(section._endLut == _inactiveLut)
				{
					section._endLut = _activeLut;
				}
				if(section._startLut == _inactiveLut)
				{
					section._startLut = _activeLut;
				}
			}
			else
			{
				if (section._endLut == _activeLut)
				{
					section._endLut = _inactiveLut;
				}
				if (section._startLut == _activeLut)
				{
					section._startLut = _inactiveLut;
				}
			}
			
			section.UpdateLutHashCodes();
		}
	}
}
