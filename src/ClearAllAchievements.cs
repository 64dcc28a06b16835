/*
 * Defines a component whose Start is empty, so attaching it runs no code.
 */
using UnityEngine;

public class ClearAllAchievements : MonoBehaviour
{
    void Start()
    {
    }
}
