/*
 * Sets the color of this object's Image and its active child Images from flag conditions in one
 * save slot. Images show at _newColor's alpha only when every _requiredComplete flag is set and no
 * _requiredIncomplete flag is set; otherwise their alpha becomes zero. The check runs once in
 * Awake or on every enable. While enabled, it can also listen to the save for flag changes,
 * registering in OnEnable and unregistering in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class ChangeColorFlagEnable : MonoBehaviour, IFlagListener
{
	public SaveManager.SaveGameIndex _saveIndex;
	public List<GameFlag> _requiredComplete = new List<GameFlag>();
	public List<GameFlag> _requiredIncomplete = new List<GameFlag>();
	public Color _newColor;
	public bool _onlyChangeAlpha;
	public bool _doCheckOnEachEnable;
	public bool _doCheckOnEachFlagChange;
	public bool _onlyCheckTemporaryFlags;

	private void Awake()
	{
		if (!_doCheckOnEachEnable)
		{
			CheckFlags();
		}
	}

	private void OnEnable()
	{
		if (_doCheckOnEachFlagChange)
			SaveManager.GetInstance().GetSaveGame(_saveIndex).AddFlagListener(this);
		if (_doCheckOnEachEnable)
		{
			CheckFlags();
		}
	}

	private void OnDisable()
	{
		if (_doCheckOnEachFlagChange)
			SaveManager.GetInstance().GetSaveGame(_saveIndex).RemoveFlagListener(this);
	}

	public void FlagChanged(GameFlag flag, bool hasFlag)
	{
		// RESET_FLAGS also triggers a recheck, as well as flags in either list.
		if (flag == GameFlag.RESET_FLAGS || _requiredComplete.Contains(flag) || _requiredIncomplete.Contains(flag))
		{
			CheckFlags();
		}
	}

	public bool IsTemporary()
	{
		return _onlyCheckTemporaryFlags;
	}

	protected void CheckFlags()
	{
		// With both lists empty, enable stays true and the images take _newColor's alpha.
		bool enable = true;
		foreach (GameFlag flag in _requiredComplete)
		{
			if (!SaveManager.GetInstance().GetSaveGame(_saveIndex).HasFlag(flag, _onlyCheckTemporaryFlags))
				enable = false;
		}
		foreach (GameFlag flag in _requiredIncomplete)
		{
			if (SaveManager.GetInstance().GetSaveGame(_saveIndex).HasFlag(flag, _onlyCheckTemporaryFlags))
				enable = false;
		}
		// For example, if _newColor.a is 0.8, met conditions give alpha 0.8 and unmet ones give 0.
		float alpha = enable ? _newColor.a : 0.0f;
		Image[] images = gameObject.GetComponentsInChildren<Image>();
		for (int i = 0; i < images.Length; i++)
		{
			// This keeps each image's own RGB and changes only its alpha.
			if (_onlyChangeAlpha)
			{
				images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, alpha);
			}
			else
			{
				images[i].color = new Color(_newColor.r, _newColor.g, _newColor.b, alpha);
			}
		}
	}
}
