/*
 * Switches the language to _language, resets the current save as a new game does, and loads a
 * fixed scene.
 */
using UnityEngine;
using SmartLocalization;

public class NewGameMenuActionChangeLanguage : BaseMenuAction
{
	public string _language = "en";

    public override void Activate()
    {
		LanguageManager.Instance.ChangeLanguage(_language);

		SaveManager.GetInstance().currentSaveGame.Clean();
        SaveManager.GetInstance().RestartSaveGame();

        LevelLoader.GetInstance().CleanLoadLevel("Region3_PaxDemo", string.Empty);
    }
}
