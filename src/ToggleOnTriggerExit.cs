/*
 * Activates _objects when a collider leaves this trigger and, unless _stayOnAfterLeaving is set,
 * deactivates them when one enters, with no count kept of the colliders inside.
 */
using UnityEngine;

public class ToggleOnTriggerExit : MonoBehaviour
{
    public GameObject[] _objects;
	public bool _stayOnAfterLeaving;
    
    void OnTriggerExit2D(Collider2D collider)
    {
        foreach (GameObject g in _objects)
        {
            if (g != null)
            {
                g.SetActive(true);
            }
        }
    }

	void OnTriggerEnter2D(Collider2D collider)
	{
		if(!_stayOnAfterLeaving)
		{
			foreach (GameObject g in _objects)
			{
				if (g != null)
				{
					g.SetActive(false);
				}
			}
		}
	}
}
