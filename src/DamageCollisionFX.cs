/*
 * Sets up a hit effect by choosing between the normal and crit child effects. It also shows or
 * hides an optional rotatable part turned to the given rotation.
 */
using UnityEngine;

public class DamageCollisionFX : MonoBehaviour 
{
	public GameObject _normalFX;
	public GameObject _critFX;
    public GameObject _rotatablePart;

    public void ModifyPart(Quaternion rotation, bool isCrit, bool displayRotation)
	{
        // A crit hit with no _critFX assigned shows the normal effect instead.
        if (_critFX != null && isCrit)
        {
            _critFX.SetActive(isCrit);
            _normalFX.SetActive(!isCrit);
        }
        else
        {
            _normalFX.SetActive(true);
        }
        if (_rotatablePart != null)
        {
            if (displayRotation)
            {
                _rotatablePart.SetActive(true);
                _rotatablePart.transform.rotation = rotation;
            }
            else
            {
                _rotatablePart.SetActive(false);
            }
        }
	}
	
}
