/*
 * Each frame, stops the given music through the music manager while the shared monster counter
 * exceeds _maxMonsterCount. It reactivates the music's object once the counter is back at or below
 * that limit.
 */
using UnityEngine;

public class MonsterCountDependentMusic : MonoBehaviour 
{
    public int _maxMonsterCount = 2;
    public ManagedMusic _musicToPause;

    void Update()
    {
        if (_musicToPause != null)
        {
            if (_musicToPause.gameObject.activeSelf)
            {
                if (GameUtil.monsterCounter > _maxMonsterCount)
                    GameUtil.MusicManager.StopMusic(_musicToPause, _musicToPause._musicLayer);
            }
            else
            {
                if (GameUtil.monsterCounter <= _maxMonsterCount)
                    _musicToPause.gameObject.SetActive(true);
            }
        }
    }
}
