/*
 * On enable, adds a zero time modifier for _pauseTime seconds of real time and then removes it.
 * The _paused flag ensures the modifier is removed exactly once if the component is disabled
 * mid-pause.
 */
using UnityEngine;
using System.Collections;

public class PauseOnEnable : MonoBehaviour
{
    public float _pauseTime = 0.1f;

    private bool _paused;

    void OnEnable() 
    {
        StartCoroutine("Pause");
    }

    void OnDisable()
    {
        StopCoroutine("Pause");
        if (_paused)
        {
            _paused = false;
            GameUtil.RemoveTimeModifier(0f);
        }
    }

    IEnumerator Pause()
    {
        GameUtil.AddTimeModifier(0f);
        _paused = true;
        // Real time keeps advancing regardless of Time.timeScale.
        float pauseEndTime = Time.realtimeSinceStartup + _pauseTime;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        // Removes the same value it added; a disable mid-pause removes it in OnDisable instead.
        _paused = false;
        GameUtil.RemoveTimeModifier(0f);
    }
}
