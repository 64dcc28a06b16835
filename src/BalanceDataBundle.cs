using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tunable number (a damage, a health, a shield value, a timing, a monster count...) held
/// inline by the component that reads it, with its own value for each difficulty that needs one.
///
/// GetValue picks the value of the current save's difficulty: a difficulty with no value of its own
/// uses the next one toward NORMAL (INSANE uses HARD's, HARD and EASY use NORMAL's), and NORMAL is
/// the default value. The result is scaled by damageMultiplier, a runtime factor (1 unless a
/// component such as CorruptedMonster raises it), which is not saved with the component.
///
/// defaultValueSet stays false until a default is written, so a component can seed the bundle
/// from its older serialized field once (its OnValidate does) without overwriting a default set
/// later. The bundle also reads as a float, giving GetValue().
/// </summary>
[Serializable]
public class BalanceDataBundle
{
	[Serializable]
	public class DifficultyValue
	{
		public Difficulty difficulty;
		public float value;
	}

	[SerializeField]
	float _defaultValue;

	[SerializeField]
	bool _defaultValueSet;

	/// <summary>
	/// Values that replace the default in one difficulty. An entry for NORMAL is ignored: NORMAL is
	/// the default value.
	/// </summary>
	public List<DifficultyValue> _difficultyValues = new List<DifficultyValue>();

	[NonSerialized]
	public float damageMultiplier = 1f;

	public float defaultValue
	{
		get
		{
			return _defaultValue;
		}
		set
		{
			_defaultValue = value;
			_defaultValueSet = true;
		}
	}

	public bool defaultValueSet
	{
		get
		{
			return _defaultValueSet;
		}
	}

	/// <summary>
	/// The value for the current save's difficulty, times damageMultiplier. Without a loaded save
	/// the NORMAL value is used.
	/// </summary>
	public float GetValue()
	{
		SaveGame save = SaveManager.GetInstance().currentSaveGame;
		return GetValue(save != null ? save.difficulty : Difficulty.NORMAL);
	}

	public float GetValue(Difficulty difficulty)
	{
		return GetBaseValue(difficulty) * damageMultiplier;
	}

	float GetBaseValue(Difficulty difficulty)
	{
		// Steps toward NORMAL until a difficulty with its own value is found.
		while (difficulty != Difficulty.NORMAL)
		{
			if (_difficultyValues != null)
			{
				for (int i = 0; i < _difficultyValues.Count; i++)
				{
					if (_difficultyValues[i] != null && _difficultyValues[i].difficulty == difficulty)
					{
						return _difficultyValues[i].value;
					}
				}
			}
			difficulty = difficulty > Difficulty.NORMAL ? difficulty - 1 : difficulty + 1;
		}
		return _defaultValue;
	}

	public static implicit operator float(BalanceDataBundle bundle)
	{
		return bundle.GetValue();
	}
}
