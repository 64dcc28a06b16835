/*
 * Applies the upgrade state to the game in Awake when the SHOWFLOOR_BUILD flag is set or the save
 * game isn't ready.
 */
using UnityEngine;

public class LoadOnStart : MonoBehaviour
{
	public bool _loadInEditor;

	void Awake()
	{
		if ( SaveManager.GetInstance().currentSaveGame.HasFlag( GameFlag.SHOWFLOOR_BUILD, false ) )
		{
			GameUtil.UpgradeManager.ApplyUpgradeStateToGame( false );
			return;
		}

		if ( !SaveManager.GetInstance().isSaveGameReady )
		{
			GameUtil.UpgradeManager.ApplyUpgradeStateToGame( false );
		}
	}
}
