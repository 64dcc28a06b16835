/*
 * Turns Unity's 2D trigger callbacks into relayed calls that carry both the other collider and
 * this object's own collider, and subclasses react by overriding the protected Internal hooks. The
 * public Relayed methods can also be called from other objects to forward events with an explicit
 * self collider.
 */
using UnityEngine;

public class BaseOnCollide : MonoBehaviour
{
    public void RelayedOnTriggerEnter2D(Collider2D other, Collider2D self)
    {
        InternalRelayedOnTriggerEnter2D(other, self);
    }
    public void RelayedOnTriggerStay2D(Collider2D other, Collider2D self)
    {
        InternalRelayedOnTriggerStay2D(other, self);
    }
    public void RelayedOnTriggerExit2D(Collider2D other, Collider2D self)
    {
        InternalRelayedOnTriggerExit2D(other, self);
    }

    protected virtual void InternalRelayedOnTriggerEnter2D(Collider2D other, Collider2D self)
    {

    }
    protected virtual void InternalRelayedOnTriggerStay2D(Collider2D other, Collider2D self)
    {

    }
    protected virtual void InternalRelayedOnTriggerExit2D(Collider2D other, Collider2D self)
    {

    }

    /// <summary>
    /// Self is looked up with GetComponent on every call, so it is the first Collider2D on this
    /// object, not necessarily the collider that fired.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        RelayedOnTriggerEnter2D(other, this.GetComponent<Collider2D>());
    }
    void OnTriggerStay2D(Collider2D other)
    {
        RelayedOnTriggerStay2D(other, this.GetComponent<Collider2D>());
    }
    void OnTriggerExit2D(Collider2D other)
    {
        RelayedOnTriggerExit2D(other, this.GetComponent<Collider2D>());
    }
}
