/*
 * On Awake, adds the SHOWFLOOR_BUILD flag, set to true, to the current save game.
 */
using UnityEngine;

public class DemoScene : MonoBehaviour 
{
	void Awake()
    {
		SaveManager.GetInstance().currentSaveGame.AddFlag( GameFlag.SHOWFLOOR_BUILD, true );
	}
}
