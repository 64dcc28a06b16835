/*
 * Each frame slides self toward target at speed units per second without overshooting, and does
 * nothing unless both are set.
 */
using UnityEngine;

public class MoveTowardTarget : MonoBehaviour
{

	public Transform self;
	public Transform target;
	public float speed;

	void Update()
	{
		float step = speed * Time.deltaTime;

		if (self && target)
		{
			self.transform.position = Vector3.MoveTowards(self.transform.position, target.position, step);
		}
	}
}
