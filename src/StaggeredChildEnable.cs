/*
 * Activates this object's children a few per frame instead of all at once. It restarts from the
 * first child each time it is enabled and deactivates every child when it is disabled.
 */
using UnityEngine;

public class StaggeredChildEnable : MonoBehaviour {
    public int _enablePerFrame = 5;
    private int _enableIndex;
	
    void OnEnable()
    {
        this._enableIndex = 0;
    }

	// Update is called once per frame
	void Update () {
        // Caps each batch at the child count. For example, 12 children at 5 per frame enable
        // children 0–4, then 5–9, then 10–11; after that each frame does nothing.
        int limit = Mathf.Min(this._enableIndex + this._enablePerFrame, this.transform.childCount);
        for (int i = this._enableIndex; i < limit; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(true);
        }

        this._enableIndex = limit;
    }

    void OnDisable()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
