/*
 * Counts its own activations, enabling the target on every _counter-th one and resetting, then
 * switches itself off each time so it can be activated again.
 */
using UnityEngine;

public class CounterTargetEnabler : MonoBehaviour {


    public GameObject _target;
    public int _counter = 3;

    /// <summary>
    /// Not reset on disable, so the count carries across activations.
    /// </summary>
    private int count;

    void OnEnable()
    {
        ++count;
        if (count == _counter)
        {
            EnableTarget();
            count = 0;
        }
        gameObject.SetActive (false);
    }

    void EnableTarget()
    {
        if (_target != null)
        {
            _target.SetActive(true);
        }
    }

}
