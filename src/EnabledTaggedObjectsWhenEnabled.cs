/*
 * Copies this component's enabled state onto every descendant with a given tag under the closest
 * target.
 */
using UnityEngine;
using System.Linq;

public class EnabledTaggedObjectsWhenEnabled : MonoBehaviour {

	public ObjectTarget _target;
	public string _tag;

	void OnEnable()
	{

		// Passing true includes inactive descendants, so objects hidden earlier are found again.
		// The target's own transform is in the result and is toggled too if it carries the tag.
		Transform[] children = _target.GetClosestTarget(transform).GetComponentsInChildren<Transform>(true);

		foreach(Transform child in children.Where(p=>p.tag == _tag))
		{
			child.gameObject.SetActive(true);
		}
	}

	void OnDisable()
	{

		Transform[] children = _target.GetClosestTarget(transform).GetComponentsInChildren<Transform>(true);

		foreach(Transform child in children.Where(p=>p.tag == _tag))
		{
			child.gameObject.SetActive(false);
		}
	}
}
