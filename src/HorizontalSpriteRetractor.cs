/*
 * Shrinks _hookSprite's target length at _retractorSpeed per second, and once it reaches zero or
 * below, activates _cleanup on every following frame.
 */
using UnityEngine;

public class HorizontalSpriteRetractor : MonoBehaviour {

    public MultipartHorizontalSprite _hookSprite;

    public GameObject _cleanup;

    public float _retractorSpeed;

    // Update is called once per frame
    void Update () {
        if (_hookSprite != null) {
            if (_hookSprite._targetLength > 0) {
                _hookSprite._targetLength -= _retractorSpeed * Time.deltaTime;
            } else {
                _cleanup.SetActive(true);
            }
        }
    }
}
