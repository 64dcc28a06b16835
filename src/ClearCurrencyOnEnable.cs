/*
 * On enable, resets normal shards to zero and then saves all game files.
 */
using UnityEngine;

public class ClearCurrencyOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
        GameUtil.CurrencyManager.normalShards = 0;
        SaveManager.GetInstance().SaveAllGameFiles(false);
    }
}
