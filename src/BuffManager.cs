/*
 * Registers itself as the global buff manager in `Awake` and works on the `BaseBuff` components
 * among its children. It picks a random buff of a given type, stops all active ones, and relays
 * buff start and stop notices to anyone subscribed to `BuffStarted` and `BuffStopped`. It also
 * counts how many eschaton-type buffs are currently running.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffManager : MonoBehaviour
{
    public int eschatonBuffCounter
    {
        get
        {
            return _eschatonBuffCounter;
        }
    }

    int _eschatonBuffCounter;

    public int _difficultyIncrease = 15;

    public ActionDelegate<System.Action<BaseBuff>> BuffStarted = new ActionDelegate<System.Action<BaseBuff>>();
    public ActionDelegate<System.Action<BaseBuff>> BuffStopped = new ActionDelegate<System.Action<BaseBuff>>();

    public void Awake()
    {
        GameUtil.BuffManager = this;
    }

    public BaseBuff GetRandomBuff(BuffType type, bool includeLockedBuffs)
    {
        // With `includeLockedBuffs` set, inactive child buffs are searched too. Otherwise only
        // active ones are, and the list is then narrowed to the requested type.
        List<BaseBuff> list = new List<BaseBuff>(includeLockedBuffs ? GetComponentsInChildren<BaseBuff>(true) : GetComponentsInChildren<BaseBuff>());
        list.RemoveAll(delegate(BaseBuff p) { return p._type != type; });

        // Returns null when no buff of that type exists among the searched children.
        if (list.Count <= 0)
        {
            return null;
        }

        BaseBuff buff = list[Random.Range(0, list.Count)];

        return buff;
    }

    public void StopAllBuffs()
    {
        // Only active children are found here, but the eschaton counter is reset to zero
        // regardless.
        BaseBuff[] buffs = GetComponentsInChildren<BaseBuff>();

        for (int i = 0; i < buffs.Length; ++i)
        {
            buffs[i].StopBuff();
        }

        _eschatonBuffCounter = 0;
    }

    public void NotifyBuffStarted(BaseBuff buff)
    {
        BuffStarted.Invoke(buff);

        if (buff._type == BuffType.BUFF_TYPE_ESCHATON)
        {
            _eschatonBuffCounter++;
        }
    }

    public void NotifyBuffStopped(BaseBuff buff)
    {
        BuffStopped.Invoke(buff);

        if (buff._type == BuffType.BUFF_TYPE_ESCHATON)
        {
            // The count is clamped at zero, so a stop without a matching start cannot drive it
            // negative.
            _eschatonBuffCounter = Mathf.Max(0, _eschatonBuffCounter - 1);
        }
    }
}
