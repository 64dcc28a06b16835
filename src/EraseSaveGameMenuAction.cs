/// <summary>
/// Menu action that cleans the save game at _saveIndex, then writes all save files so the erased
/// state is stored.
/// </summary>
public class EraseSaveGameMenuAction : BaseMenuAction
{
	public SaveManager.SaveGameIndex _saveIndex;

	public override void Activate()
	{
		SaveManager.GetInstance().GetSaveGame(_saveIndex).Clean();
		SaveManager.GetInstance().SaveAllGameFiles(false);
	}
}
