/*
 * Two seconds after being enabled, hands the object that owns the parent Rigidbody2D back to the
 * currency pool, then fires _returnedToPool.
 */
using UnityEngine.Events;
using UnityEngine;

public class ReturnToCurrencyPool : MonoBehaviour {
	public RewardType _rewardType;
	public UnityEvent _returnedToPool;
	private const float TOTAL_LIVE_TIME = 2f;
	private Rigidbody2D _rgb;

	void Awake(){
		_rgb = GetComponentInParent<Rigidbody2D>();
	}
	
	void OnEnable (){
		Invoke("ReturnToPool", TOTAL_LIVE_TIME);
	}

	void OnDestroy (){
		CancelInvoke();
	}

	private void ReturnToPool(){
		GameObject go = _rgb.gameObject;
		// Hack to find out the currency value
		int value = GetComponent<AddCurrencyOnEnable>().currency;
		// The value read from AddCurrencyOnEnable must match a spawn define's value for this
		// reward type, or the pool lookup fails.
		GameUtil.CurrencyManager.ReturnReward(go, value, _rewardType);
		_returnedToPool.Invoke();
	}
}
