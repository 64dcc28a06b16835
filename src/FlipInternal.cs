/*
 * Mirrors every direct child across the parent's local vertical axis. It negates x position and x
 * scale, and negates the quaternion z so that a pure z rotation becomes the opposite angle. Deeper
 * descendants move with their parents.
 */
using UnityEngine;

public class FlipInternal : MonoBehaviour
{
   public void flipInternal()
    {
        foreach (Transform child in transform)
        {
            //local position
            child.transform.localPosition = new Vector3(-child.transform.localPosition.x, child.transform.localPosition.y, child.transform.localPosition.z);
            //local rotation
            child.transform.localRotation = new Quaternion(child.transform.localRotation.x, child.transform.localRotation.y, -child.transform.localRotation.z, child.transform.localRotation.w);
            //scale
            child.transform.localScale = new Vector3(-child.transform.localScale.x, child.transform.localScale.y, child.transform.localScale.z);
        }
        print("Flipped all children");
    }
}
