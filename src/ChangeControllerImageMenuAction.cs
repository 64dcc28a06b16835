/*
 * A menu option that steps through configured entries, keeping only the selected entry's UI object
 * active and showing its localized label in the child text. Activate moves right, and both
 * directions wrap around the array.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;
public class ChangeControllerImageMenuAction : BaseMenuAction
{
	[System.Serializable]
	public class ControllerDefaultMapping
	{
		public GameObject _ui;
		public string _localizedKey = "";
	}
	public ControllerDefaultMapping[] _controllersDefaultMapping;

	/// <summary>
	/// Starts at 0 and keeps its value across disable and enable.
	/// </summary>
	private int _currentIndex;

	private TMP_Text _uiText;

	protected override void Awake()
	{
		base.Awake();
		_uiText = GetComponentInChildren<TMP_Text>();
	}

	protected override void Start()
	{
		base.Start();
		UpdateUI();
	}

	private void OnEnable()
	{
		UpdateUI();
	}

	public override void Activate()
	{
		CycleRight();
	}

	public override void CycleLeft()
	{
		base.CycleLeft();
		_currentIndex--;
		if (_currentIndex < 0)
		{
			// With three entries, stepping left from 0 gives 2.
			_currentIndex = _controllersDefaultMapping.Length - 1;
		}
		UpdateUI();
	}

	public override void CycleRight()
	{
		base.CycleRight();
		_currentIndex++;
		if (_currentIndex > _controllersDefaultMapping.Length - 1)
		{
			_currentIndex = 0;
		}
		UpdateUI();
	}

	private void UpdateUI()
	{
		for (int i = 0; i < _controllersDefaultMapping.Length; i++)
		{
			if (i == _currentIndex)
			{
				// SetActive is called only when the object's own active state differs.
				if (!_controllersDefaultMapping[i]._ui.activeSelf)
				{
					_controllersDefaultMapping[i]._ui.SetActive(true);
				}
				_uiText.text = string.Empty;
				_uiText.text = GameUtil.LocalizeText(_controllersDefaultMapping[i]._localizedKey);
			}
			else
			{
				if (_controllersDefaultMapping[i]._ui.activeSelf)
				{
					_controllersDefaultMapping[i]._ui.SetActive(false);
				}
			}
		}
	}
}
