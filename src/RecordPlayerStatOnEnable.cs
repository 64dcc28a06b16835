/*
 * Reports a value of 0 for the configured platform stat whenever the component is enabled.
 */
using UnityEngine;

public class RecordPlayerStatOnEnable : MonoBehaviour
{
	public GameStatType _statType;

	private void OnEnable()
	{
		if (this._statType != GameStatType.NONE)
		{
			PlatformManager.Instance.UpdatePlatformStat(this._statType, 0f);
		}
	}
}
