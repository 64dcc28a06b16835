/*
 * Sets this object's z each frame from its world y plus a vertical sort offset, so z grows with y;
 * it runs in edit mode too. The offset comes from a named attach point on the current tk2d sprite
 * when one is found, refreshed on every sprite change. Otherwise it comes from _sortOffset. An
 * optional reference object's z is added on top.
 */
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class SpriteSortLocation : MonoBehaviour {

	public float _sortOffset;
	public string _offsetAttachPoint;
	public Transform _sortRelativeToObject;

	protected tk2dSprite _sprite;
	protected Vector2 _attachPointOffset;
	
	private void Awake()
	{
		_sprite = GetComponent<tk2dSprite>();
	}

	protected virtual void OnEnable()
	{
		if (_sprite != null)
		{
			// Subscribed while enabled and removed in OnDisable; the direct call sets the offset
			// for the sprite already shown.
			_sprite.SpriteChanged += HandleSpriteChanged;
			HandleSpriteChanged(_sprite);
		}
	}

	void OnDisable()
	{
		if (_sprite != null)
		{
			_sprite.SpriteChanged -= HandleSpriteChanged;
		}
	}

	protected virtual void LateUpdate()
	{
		var pos = transform.position;
		
		var v = Vector2.up;

		var offsetVector = sortOffset * v;
		offsetVector.Scale(transform.lossyScale);

		// Only y matters. For example, y 5, sortOffset -0.5 and y scale 2 give (5 - 1) / 1000 =
		// 0.004.
		pos.z = Vector2.Dot((Vector2)pos + offsetVector, v) / 1000f;

		if (_sortRelativeToObject != null)
		{
			pos.z += _sortRelativeToObject.position.z;
		}

		transform.position = pos;
	}

	protected virtual void HandleSpriteChanged(tk2dBaseSprite spr)
	{
		if (spr != null && _offsetAttachPoint != string.Empty && _sprite.CurrentSprite != null)
		{
			var attachpoint = _sprite.CurrentSprite.attachPoints.FirstOrDefault(a => a.name == _offsetAttachPoint);
			if (attachpoint != null)
			{
				_attachPointOffset = attachpoint.position;
			}
			else
			{
				_attachPointOffset = Vector2.zero;
			}
		}
		else
		{
			_attachPointOffset = Vector2.zero;
		}
	}

	public float sortOffset
	{
		get
		{
			// Uses the attach point position scaled by the sprite's scale, y component only. It
			// applies only while a level is loaded and the offset is non-zero.
			return _attachPointOffset != Vector2.zero && GameUtil.CurrentLevel != null && _sprite != null ?
					Vector2.Dot(Vector2.Scale(_attachPointOffset, _sprite.scale), Vector2.up) :
					_sortOffset;
		}
	}
}
