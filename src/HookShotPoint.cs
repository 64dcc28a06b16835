using UnityEngine;

/// <summary>
/// A grapple target that registers with the point manager only while enabled.
/// </summary>
public class HookShotPoint : MonoBehaviour {
	[SerializeField] private GameObject _forceEnableWhenBeingUsed; // if assigned, this game object will be enabled whenever the point has been picked as next target

	[SerializeField] private bool _canCatapultFrom = true;

	[SerializeField] public float _tutorialIndicatorDistance = .5f;

    void OnEnable() {
        // Only enabled points can be picked by GetClosestPoint.
        HookShotPointManager.GetInstance().AddPoint(this);
    }

    void OnDisable() {
        HookShotPointManager.GetInstance().RemovePoint(this);
    }

	public void NotifyBeingUsed() {
		if(_forceEnableWhenBeingUsed) {
			_forceEnableWhenBeingUsed.SetActive(true);
		}
	}

	public void NotifyNoLongerUsed() {
		if(_forceEnableWhenBeingUsed) {
			_forceEnableWhenBeingUsed.SetActive(false);
		}
	}

	public bool canCatapultFrom {
		get { return (_canCatapultFrom ? true : true); }
		set { _canCatapultFrom = value; }
    }
}
