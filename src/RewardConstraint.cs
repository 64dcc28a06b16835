/*
 * Balances rewards across a section. SetupDefinition randomly activates optional rewards to reach
 * a target count. EvaluateConstraint charges 200 per mandatory reward above _maxRewards and per
 * listed reward below _minRewards. It is hard only while the mandatory rewards exceed the maximum,
 * and IsHardConstraint reports the flag from the last evaluation.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardConstraint : BaseGenerationConstraint
{
    bool _isHardConstraint;
    public int _minRewards = 1;
    public int _maxRewards = 2;

    public override int EvaluateConstraint(SectionDefinition sectionDefinition)
    {
		int numberReward = 0;
		int rawNumber = 0;
		foreach(SectionDefinition.SectionRoom room in sectionDefinition._rooms)
		{
			numberReward += (room.room.rewards.Count - room.room.optionalRewards.Count);
			rawNumber += room.room.rewards.Count;
		}
		
		if(numberReward > _maxRewards)
		{
	        _isHardConstraint = true;
		}
		else
		{
	        _isHardConstraint = false;
		}

        // A single-room section is penalised only for too many rewards, never for too few.
        if (sectionDefinition._rooms.Count > 1)
        {
            // For example, 3 mandatory rewards out of 4 listed, with a maximum of 2 and a minimum
            // of 5, give (1 + 1) * 200 = 400.
            return (Mathf.Max(0, (numberReward - _maxRewards)) + Mathf.Max(0, (_minRewards - rawNumber))) * 200;
        }
        else
        {
            return Mathf.Max(0, (numberReward - _maxRewards)) * 200;
        }
    }

    public override bool IsHardConstraint()
    {
        return _isHardConstraint;
    }

    public override void SetupDefinition(SectionDefinition sectionDefinition)
    {
        List<KeyValuePair<SectionDefinition.SectionRoom, OptionalReward>> possibleRewards = new List<KeyValuePair<SectionDefinition.SectionRoom, OptionalReward>>();
		int rawNumber = 0;
        foreach (SectionDefinition.SectionRoom sectionRoom in sectionDefinition._rooms)
        {
            sectionRoom.activeOptionalReward.Clear();
			rawNumber += (sectionRoom.room.rewards.Count - sectionRoom.room.optionalRewards.Count);
			
            foreach (OptionalReward reward in sectionRoom.room.optionalRewards)
            {
                possibleRewards.Add(new KeyValuePair<SectionDefinition.SectionRoom, OptionalReward>(sectionRoom, reward));
            }
        }
		// Random.Range on ints excludes its upper bound, so the target lies in [_minRewards,
		// _maxRewards - 1]. Mandatory rewards are subtracted from it, and each pick removes its
		// entry so no optional reward is activated twice.
		for(int i = Random.Range(_minRewards, _maxRewards) - rawNumber; i > 0 && possibleRewards.Count > 0; i--)
		{
			int chosen = Random.Range(0, possibleRewards.Count);
			possibleRewards[chosen].Key.activeOptionalReward.Add(possibleRewards[chosen].Value);
			possibleRewards.RemoveAt(chosen);
		}

        base.SetupDefinition(sectionDefinition);
    }

    public override int GetPriority ()
    {
        return 50;
    }
}
