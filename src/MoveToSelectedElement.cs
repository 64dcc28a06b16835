/*
 * Each frame moves _objectToMove and the player's static camera bounds to the world position of
 * the EventSystem's selected object, and puts the bounds back at their saved local position when
 * disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveToSelectedElement : MonoBehaviour
{
	public GameObject _objectToMove;
	
	private Vector3 _initialPosition;

	void Update()
	{
		if ( _objectToMove != null )
		{
			if ( EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null )
			{
				_objectToMove.transform.position = EventSystem.current.currentSelectedGameObject.transform.position;
				GameUtil.PlayerStaticCameraBounds.transform.position = EventSystem.current.currentSelectedGameObject.transform.position;
			}
		}
	}

	private void OnEnable()
	{
		// Captured on enable so that OnDisable can restore the camera bounds.
		_initialPosition = GameUtil.PlayerStaticCameraBounds.transform.localPosition;
	}

	private void OnDisable()
	{
		GameUtil.PlayerStaticCameraBounds.transform.localPosition = _initialPosition;
	}
}
