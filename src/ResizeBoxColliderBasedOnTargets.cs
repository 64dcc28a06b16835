/*
 * Stretches and moves a BoxCollider2D, axis by axis, to span the space between two pairs of marker
 * transforms. It runs on enable and also every frame while liveUpdate is on.
 */
using UnityEngine;

public class ResizeBoxColliderBasedOnTargets : MonoBehaviour
{
	public BoxCollider2D _collider;

	public bool _liveUpdate;
	public bool liveUpdate{get{return _liveUpdate;} set{_liveUpdate = value;}}

	[Space(10)]
	public bool _resizeXAxis;
	public Transform _xBound1;
	public Transform _xBound2;

	[Space(10)]
	public bool _resizeYAxis;
	public Transform _yBound1;
	public Transform _yBound2;

	private float _minX;
	private float _maxX;
	private float _minY;
	private float _maxY;

	void OnEnable()
	{
		UpdateBounds();
	}

	void Update()
	{
		if(_liveUpdate)
		{
			UpdateBounds();
		}
	}

	private void UpdateBounds()
	{
		// An axis that is not resized keeps the collider's current world-bounds size and transform
		// position.
		Vector2 size = new Vector2( _collider.bounds.size.x, _collider.bounds.size.y );
		
		Vector3 position = new Vector3( _collider.transform.position.x, _collider.transform.position.y, _collider.transform.position.z );


		if(_resizeXAxis && _xBound1 != null && _xBound2 != null)
		{
			if(_xBound1.position.x > _xBound2.position.x)
			{
				_maxX = _xBound1.position.x;
				_minX = _xBound2.position.x;
			}
			else
			{
				_maxX = _xBound2.position.x;
				_minX = _xBound1.position.x;
			}

			size.x = _maxX - _minX;
			// Example: markers at x = 2 and x = 8 give width 6 centred at x = 5, whichever marker
			// holds the larger value.
			position.x = (_maxX - _minX) / 2.0f + _minX;
		}

		if(_resizeYAxis && _yBound1 != null && _yBound2 != null)
		{
			if(_yBound1.position.y > _yBound2.position.y)
			{
				_maxY = _yBound1.position.y;
				_minY = _yBound2.position.y;
			}
			else
			{
				_maxY = _yBound2.position.y;
				_minY = _yBound1.position.y;
			}
			
			size.y = _maxY - _minY;
			position.y = (_maxY - _minY) / 2.0f + _minY;
		}
		
		// The offset is zeroed and the rotation reset so the box is centred on its transform and
		// lines up with the axes. Size is in local units while marker distances are world units,
		// so the two match only at unit scale.
		_collider.transform.position = position;		
		_collider.size = size;
		_collider.offset = Vector2.zero;
		_collider.transform.rotation = Quaternion.identity;
	}

}
