/*
 * On enable, makes every platform in each listed group use up its air time (so raised ones fall),
 * then puts each group on cooldown for the longest `_raiseTime` among its platforms; a group with
 * no platforms gets a cooldown of 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisableAllBossPlatformsOnEnable : MonoBehaviour
{
    public List<BaseCooldownObject> _platformsGroups = new List<BaseCooldownObject>();

    void OnEnable()
    {
        foreach (var group in _platformsGroups)
        {
            float maxDeactivateTime = 0;

            foreach (var platform in group.GetComponentsInChildren<BossPlatform>())
            {
                platform.Deactivate();
                maxDeactivateTime = Mathf.Max(maxDeactivateTime, platform._raiseTime);
            }
            group.SetCooldown(maxDeactivateTime);
        }
    }
}
