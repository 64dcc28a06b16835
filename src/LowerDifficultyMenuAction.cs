/*
 * Lowers the current save's difficulty by one step and reapplies upgrade state to the game.
 */
using UnityEngine;

public class LowerDifficultyMenuAction : BaseMenuAction
{
	public override void Activate ()
	{
		Difficulty difficulty = SaveManager.GetInstance().currentSaveGame.difficulty;

		// NORMAL becomes EASY, HARD becomes NORMAL and INSANE becomes HARD; any other value, such
		// as EASY, is kept but still passed to ChangeDifficulty.
		switch (difficulty)
		{
		case Difficulty.NORMAL:
			difficulty = Difficulty.EASY;
			break;
		case Difficulty.HARD:
			difficulty = Difficulty.NORMAL;
			break;
		case Difficulty.INSANE:
			difficulty = Difficulty.HARD;
			break;

		default:
			
			break;
		}

		SaveManager.GetInstance().currentSaveGame.ChangeDifficulty(difficulty);
		GameUtil.UpgradeManager.ApplyUpgradeStateToGame(true);
	}
}
