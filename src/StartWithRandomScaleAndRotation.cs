/*
 * On every enable, picks a random local scale between _minScale and _maxScale, using one shared
 * value from the x bounds when _useSingleScaleValue is set. It also picks a world z rotation
 * between -_maxAngle and +_maxAngle degrees.
 */
using UnityEngine;

public class StartWithRandomScaleAndRotation : MonoBehaviour {

	public bool _useSingleScaleValue;
    public float _maxAngle = 180;
    public Vector2 _minScale = Vector2.one;
	public Vector2 _maxScale = Vector2.one;

    private void OnEnable()
    {
		if (_useSingleScaleValue)
		{
			var scale = Mathf.Lerp(_minScale.x, _maxScale.x, Random.value);
			transform.localScale = new Vector3(scale, scale, 1);
		}
		else
		{
			transform.localScale = new Vector3(Mathf.Lerp(_minScale.x, _maxScale.x, Random.value), Mathf.Lerp(_minScale.y, _maxScale.y, Random.value), 1);
		}
        transform.rotation = Quaternion.AngleAxis(2 * _maxAngle * Random.value - (_maxAngle), Vector3.forward);
        
    }
}
