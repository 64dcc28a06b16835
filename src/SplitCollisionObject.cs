/*
 * Holds an editable count, defaulting to 8, and has no behaviour of its own.
 */
using UnityEngine;

public class SplitCollisionObject : MonoBehaviour
{
    public int _numberCollisionPerObject = 8;

}
