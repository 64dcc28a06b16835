using UnityEngine;
using System.Collections;

/// <summary>
/// Freezes time for a short real-time span each time this is enabled.
/// </summary>
public class PauseOnEnable : MonoBehaviour
{
    public float _pauseTime = 0.1f;

    void OnEnable() 
    {
        StartCoroutine("Pause");
    }

    IEnumerator Pause()
    {
        GameUtil.AddTimeModifier(0f);
        // Uses real time because game time is stopped by the time modifier.
        float pauseEndTime = Time.realtimeSinceStartup + _pauseTime;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        // Removes the same value it added; a disable mid-pause stops the coroutine before this
        // runs.
        GameUtil.RemoveTimeModifier(0f);
    }
}
