/*
 * A reward that keeps either its reward object or its blocker object, chosen in Start by whether
 * the reward is active, and destroys the other.
 */
using UnityEngine;

public class OptionalReward : BaseReward {

    public GameObject _rewardObject;
    public GameObject _blockerObject;
    public GenerationFlag _requiredFlag;

    public void Start()
    {
        if (!IsRewardActive())
        {
            if (_rewardObject)
            {
                Destroy(_rewardObject);
                _rewardObject = null;
            }
        }
        else {
            if (_blockerObject)
            {
                Destroy(_blockerObject);
                _blockerObject = null;
            }
        }
    }

    /// <summary>
    /// Without a reward object, including after Start has destroyed it, this component's own
    /// GameObject stands for the reward.
    /// </summary>
    public override bool IsRewardActive()
    {
        if (_rewardObject != null)
        {
            return _rewardObject.activeSelf;
        }
        else {
            return gameObject.activeSelf;
        }
    }

    public void ActivateReward(bool isActive)
    {
        if (_rewardObject != null) {
            _rewardObject.SetActive (isActive);
        } else {
            gameObject.SetActive (isActive);

        }
        // The blocker is always set to the opposite of the reward.
        if (_blockerObject != null) {
            _blockerObject.SetActive (!isActive);
        }
    }
}
