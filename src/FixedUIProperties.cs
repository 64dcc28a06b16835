/*
 * An empty component that adds no fields and no behavior.
 */
using UnityEngine;

public class FixedUIProperties : MonoBehaviour
{
}
