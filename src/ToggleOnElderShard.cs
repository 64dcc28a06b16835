/*
 * Turns one list of objects on and the other off when the player has enough elder shards, and the
 * reverse otherwise. The check runs once in Awake, or on every enable if _doCheckOnEachEnable is
 * set, and again on each elder currency change while enabled. With _onlyWhenNoFragmentLeftover
 * set, fragments must also be a multiple of 3, so 6 passes and 7 fails.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleOnElderShard : MonoBehaviour
{
    public List<GameObject> _enableObjects = new List<GameObject>();
    public List<GameObject> _disableObjects = new List<GameObject>();
    public int _shardsRequired = 1;
    public bool _onlyWhenNoFragmentLeftover = false;
    public bool _doCheckOnEachEnable = false;

    void Awake()
    {
        if (!_doCheckOnEachEnable)
        {
            CheckShards();
        }
    }

    void OnEnable()
    {
        if (_doCheckOnEachEnable)
        {
            CheckShards();
        }
        GameUtil.CurrencyManager.ElderCurrencyChanged += CheckShards;
    }

    void OnDisable()
    {
        GameUtil.CurrencyManager.ElderCurrencyChanged -= CheckShards;
    }

    /// <summary>
    /// The default argument lets this method serve as the currency event handler and also be called
    /// directly.
    /// </summary>
    void CheckShards(float shardChange = 0)
    {
        int shards = GameUtil.CurrencyManager.elderShards;
        bool enableValue = false;

        if (shards >= _shardsRequired)
        {
            if(!_onlyWhenNoFragmentLeftover || (GameUtil.CurrencyManager.elderFragments % 3 == 0))
            {
                enableValue = true; 
            }            
        }
        foreach (GameObject obj in _enableObjects)
        {
            obj.SetActive(enableValue);
        }
        foreach (GameObject obj in _disableObjects)
        {
            obj.SetActive(!enableValue);
        }
    }
}
