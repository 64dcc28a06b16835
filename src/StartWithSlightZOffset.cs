/*
 * Once at start, adds a random amount between 0 and 0.001 to local z, so copies at the same depth
 * differ slightly.
 */
using UnityEngine;

public class StartWithSlightZOffset : MonoBehaviour {

	// Use this for initialization
	void Start () {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + Random.value * .001f);
    }
}
