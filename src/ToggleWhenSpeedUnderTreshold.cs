/*
 * Waits for the rigidbody's speed to drop below _speedTreshold, then swaps the two object sets
 * once and disables itself, so later speed changes have no effect until it is re-enabled.
 */
using UnityEngine;

public class ToggleWhenSpeedUnderTreshold : MonoBehaviour
{

    public Rigidbody2D _rigidBody;
    public float _speedTreshold;
    public GameObject[] _toEnable;
    public GameObject[] _toDisable;

    void FixedUpdate()
    {
        // The comparison uses squared values, so a threshold of 0 can never fire.
        if(_rigidBody.velocity.sqrMagnitude < _speedTreshold * _speedTreshold)
        {
            foreach(GameObject g in _toEnable)
            {
                g.SetActive(true);
            }

            foreach (GameObject g in _toDisable)
            {
                g.SetActive(false);
            }

            this.enabled = false;
        }
    }
}
