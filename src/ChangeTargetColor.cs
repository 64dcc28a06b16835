/*
 * Flashes the tk2d sprite of the closest target, which is looked up once in Awake. Enabling this
 * component sets the sprite to _flashColor. LateUpdate then blends it back to baseColor over
 * _animationTime seconds, and after that it writes baseColor every frame.
 */
using UnityEngine;

public class ChangeTargetColor : MonoBehaviour
{
    public Color _flashColor;
    public float _animationTime;
    public ObjectTarget _objectTarget;

    private float _animationTimer;
    private tk2dSprite _sprite;

    void Awake()
    {
        _sprite = _objectTarget.GetClosestTarget(transform, float.MaxValue).GetComponentInChildren<tk2dSprite>();
        _animationTimer = _animationTime;
    }

    void OnEnable()
    {
        StartFlash();
    }
	
	// Update is called once per frame
	void LateUpdate ()
	{
	    if (_animationTimer < _animationTime)
	    {
	        _animationTimer += Time.deltaTime;

            // Apply the color to the material
	        if (GetComponent<Renderer>().enabled)
	        {
	            // The blend weight is the elapsed time over the duration, so 0.25 s into a 1 s
	            // flash the color is a quarter of the way to baseColor.
	            _sprite.color = Color.Lerp(_flashColor, _sprite.baseColor, _animationTimer / _animationTime);
	        }
	    }
	    else
	    {
            // Affect the original material color
            _sprite.color = _sprite.baseColor;
	    }
	}

    void StartFlash()
    {
        _sprite.color = _flashColor;
        _animationTimer = 0;
    }
}
