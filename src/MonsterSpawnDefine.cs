/*
 * A serializable description of one monster spawn entry. GetBestSpawnPrefab returns the herald
 * prefab when one is set and the herald-of-the-gong perk is active; otherwise it returns the
 * regular prefab.
 */
using UnityEngine;

[System.Serializable] 
public class MonsterSpawnDefine
{
    public MonsterType type;
    public GameObject spawnPrefab;
    public GameObject heraldSpawnPrefab;
    public bool isElite;
    public bool farDespawn;
    public bool canSpawnOnScreen;
    public int preSpawnedMonsters;    
    public int maxRoomDistance = -1;

    public GameObject GetBestSpawnPrefab() 
    {
        if(heraldSpawnPrefab != null && SaveManager.GetInstance().currentSaveGame.perkData.IsPerkActive(PerkType.PERK_HERALD_OF_THE_GONG))
        {
            return heraldSpawnPrefab;
        }

        return spawnPrefab;
    }
}
