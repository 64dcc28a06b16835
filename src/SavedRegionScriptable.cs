/*
 * Asset type, created from the editor menu, that stores one serializable region state.
 */
using UnityEngine;

[ExecuteInEditMode, CreateAssetMenu(fileName = "RegionGeneration", menuName = "ProjectRed/RegionGeneration Asset")]
[System.Serializable]
public class SavedRegionScriptable : ScriptableObject
{
	public SerializableRegionState _savedRegion;
}
