/*
 * Base reward component; this base check always reports active.
 */
using UnityEngine;

public class BaseReward : MonoBehaviour
{
	public virtual bool IsRewardActive()
	{
		return true;
	}
}
