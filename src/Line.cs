/*
 * Stores the two endpoints of a line, p0 and p1, as inspector fields.
 */
using UnityEngine;

public class Line : MonoBehaviour
{
    public Vector3 p0;
    public Vector3 p1;
}
