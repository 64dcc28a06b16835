/*
 * Each late update keeps this object's x and y but sets its z to the source's z plus _offset.
 */
using UnityEngine;

public class CopySpriteSortLocation : MonoBehaviour
{
	public SpriteSortLocation _source;
	public float _offset;
	void LateUpdate ()
	{
		Vector3 sourcePos = transform.position;
		sourcePos.z = _source.transform.position.z + _offset;
		transform.position = sourcePos;
	}
}
