/*
 * Drives the Rigidbody2D's velocity every physics step from two curves, one per axis, sampled at a
 * running timer.
 */
using UnityEngine;

public class ChangeVelocityWithCurves : MonoBehaviour
{
    public Rigidbody2D _rigidbody;
    public AnimationCurve _xCurve;
    public AnimationCurve _yCurve;
    private float _timer;
	public bool _randomAnimStart;

    void OnEnable()
    {
		// A random start falls anywhere up to the later final key time; each curve needs at least
		// one key.
		_timer = _randomAnimStart ? Random.value * Mathf.Max(_xCurve.keys[_xCurve.length - 1].time,
														_yCurve.keys[_yCurve.length - 1].time)
									: 0f;
    }

    void FixedUpdate()
    {
        _rigidbody.velocity = new Vector2(_xCurve.Evaluate(_timer), _yCurve.Evaluate(_timer));
        _timer += Time.deltaTime;
    }
}
