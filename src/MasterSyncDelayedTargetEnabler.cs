using System;

/// <summary>
/// Groups all the logic for the DelayedSyncTargetEnablers attached as children to this object
/// </summary>
public class MasterSyncDelayedTargetEnabler : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Values are cast to int for layer masks elsewhere. RandomEnabler picks by index, so a new
    /// value must stay before RANDOM to be reachable.
    /// </summary>
    public enum SynchType
    {
        SEQUENCE = 0,		//Turns all Delay syncs 1 by 1 with some delay between them
        SIMULTANEOUS,		//Turns all Delay syncs all at the same time
        MULTIPLE,			//Turns all the Delay syncs in groups. Groups are sequential
        RANDOM,				//Chooses randomly between the other enablers
    }

    /// <summary>
    /// Used as the group size: a new group starts every _multiple enablers. At zero or below, no
    /// group is ever closed.
    /// </summary>
    public int _multiple = -1; //If chose multiple type of synch, this is the number of groups that the enablers are broken down to 

    public SynchType _syncType; //The enum of the possible types
    public float _deltaSync;	//The amount of time in seconds that will separate the synchronization of each target
    public float _offSetDelay;  //The amount of time to delay the targets to turn on (use to create some separation between objects that are supposed to be on and enabled at the same time)

    private DelayedSyncTargetEnable[] _syncEnablers; //The targets to be synchronized and maximum number of groups of objects

    /// <summary>
    /// Enablers are gathered again on every enable, so children added or removed while disabled are
    /// picked up.
    /// </summary>
    void OnEnable()
    {
        _syncEnablers = GetComponentsInChildren<DelayedSyncTargetEnable>();
        ChooseSyncType(_syncType);
    }

    //Chooses what function will run
    void ChooseSyncType(SynchType type)
    {
        switch(type)
        {
            case SynchType.SEQUENCE:
                SequenceEnabler();
                break;
            case SynchType.SIMULTANEOUS:
                SimultaneousEnabler();
                break;
            case SynchType.MULTIPLE:
                MultipleEnabler();
                break;
            case SynchType.RANDOM:
                RandomEnabler();
                break;
        }
    }

    //Loops all the objects and sets a different wait time for each of them to sync
    void SequenceEnabler()
    {
        if (_syncEnablers == null)
        {
            return;
        }
        int synch = _syncEnablers.Length;

        for (int i = 0;i < synch; ++i)
        {
            _syncEnablers[i].SynchedEnable((i * _deltaSync)+_offSetDelay);
        }
    }

    //Sets all the objects to have the same wait time to sync
    void SimultaneousEnabler()
    {
        if (_syncEnablers == null)
        {
            return;
        }
        int synch = _syncEnablers.Length;

        for (int i = 0; i < synch; ++i)
        {
            _syncEnablers[i].SynchedEnable(_deltaSync+ _offSetDelay);
        }
    }

    //Splits the objects into groups depending on the multiplier and assigns the wait time
    void MultipleEnabler()
    {

        if (_syncEnablers == null)
        {
            return;
        }
        int synch = _syncEnablers.Length;
        int count = 0;
        int mult = 0;
        for (int i = 0; i < synch; ++i)
        {
            _syncEnablers[i].SynchedEnable((mult * _deltaSync)+ _offSetDelay);
            count++;
          
            if (count == _multiple)
            {
                ++mult;
                count = 0;
            }

        }
    }

    //Chooses randomly one of the other types of synchronization
    void RandomEnabler()
    {
        System.Array synch = Enum.GetValues(typeof(SynchType));
        int rand = UnityEngine.Random.Range(0, synch.Length - 1);
        SynchType type = (SynchType)synch.GetValue(rand);
        ChooseSyncType(type);
    }
	
}
