/*
 * Narrows the base relay to colliders whose GameObject layer equals one of the LayerType values in
 * _allowedCollisionLayers. Other enter, stay and exit events are ignored, so filtered enters are
 * never queued.
 */
using System.Linq;
using UnityEngine;

public class RestrictedRelayToBaseOnCollide : RelayTriggerToBaseOnCollide
{
	public LayerType[] _allowedCollisionLayers;

	protected override void OnTriggerEnter2D(Collider2D other)
	{
		if (_allowedCollisionLayers.Any((LayerType c) => (int)c == other.gameObject.layer))
		{
			base.OnTriggerEnter2D(other);
		}
	}

	protected override void OnTriggerExit2D(Collider2D other)
	{
		if (_allowedCollisionLayers.Any((LayerType c) => (int)c == other.gameObject.layer))
		{
			base.OnTriggerExit2D(other);
		}
	}

	protected override void OnTriggerStay2D(Collider2D other)
	{
		if (_allowedCollisionLayers.Any((LayerType c) => (int)c == other.gameObject.layer))
		{
			base.OnTriggerStay2D(other);
		}
	}
}
