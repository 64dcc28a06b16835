/*
 * At start, gives the tk2d sprite a random colour between _color1 and _color2, then refreshes the
 * sprite's base colour.
 */
using UnityEngine;

public class Tk2dRandomSpriteColor : MonoBehaviour {

	public bool _randomEachChannel = true;

	public Color _color1;
	public Color _color2;

	public bool _smoothCurve;

	public tk2dSprite _sprite;

	void Reset () {
		_sprite = GetComponentInChildren<tk2dSprite>();
    }

	protected virtual void Start () {
		if (_sprite != null) {
			if (_randomEachChannel) {
				if (_smoothCurve) {
					// Each channel gets its own random value, and SmoothStep eases the blend
					// toward either colour. This Color constructor sets alpha to 1.
					_sprite.color = new Color(Mathf.SmoothStep(_color1.r, _color2.r, Random.value),
											  Mathf.SmoothStep(_color1.g, _color2.g, Random.value),
											  Mathf.SmoothStep(_color1.b, _color2.b, Random.value));
				} else {
					_sprite.color = new Color(Mathf.Lerp(_color1.r, _color2.r, Random.value),
											  Mathf.Lerp(_color1.g, _color2.g, Random.value),
											  Mathf.Lerp(_color1.b, _color2.b, Random.value));
				}
			}
			else {
				// One shared value keeps the result on the line between the two colours, alpha
				// included.
				var random = _smoothCurve ? Mathf.SmoothStep(0, 1, Random.value) : Random.value;

				_sprite.color = Color.Lerp(_color1, _color2, random);
			}

			_sprite.UpdateRootBaseColor();
		}
	}
}
