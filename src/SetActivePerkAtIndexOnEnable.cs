/*
 * Each enable puts _type into active slot _index of the save, then saves all game files.
 */
using UnityEngine;

public class SetActivePerkAtIndexOnEnable : MonoBehaviour {
	public PerkType			_type;
	public int				_index;
	
	void OnEnable () {
		SaveManager.GetInstance ().currentSaveGame.perkData.SetActivePerk (this._type, this._index);
		SaveManager.GetInstance ().SaveAllGameFiles ();
	}
}
