/*
 * Raises the shared monster counter by 1000 while enabled and removes it on disable.
 */
using UnityEngine;

public class DisableMelodicMusic : MonoBehaviour 
{

    void OnEnable()
    {
        GameUtil.monsterCounter += 1000;
    }

    void OnDisable()
    {
        GameUtil.monsterCounter -= 1000;
    }
}
