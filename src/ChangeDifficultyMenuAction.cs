/*
 * Activating applies the configured difficulty to the current save game.
 */
using UnityEngine;

public class ChangeDifficultyMenuAction : BaseMenuAction
{
	public Difficulty _difficulty;

	public override void Activate()
	{
		SaveManager.GetInstance().currentSaveGame.ChangeDifficulty(_difficulty);
	}
}
