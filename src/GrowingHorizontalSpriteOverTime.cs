/*
 * Cycles _hookSprite's target length. It waits _delayBeforeExtend, grows at _extendSpeed until it
 * reaches _hookMaxLength, then holds for _delayBeforeRetract. It then shrinks at _retractSpeed to
 * zero, resets both timers and starts again.
 */
using UnityEngine;

public class GrowingHorizontalSpriteOverTime : MonoBehaviour {

    public float _extendSpeed;

    public float _retractSpeed;

    public float _delayBeforeExtend = 5;

    public float _delayBeforeRetract = 1f;

    private float _delayBeforeRetractTimer = 0;

    private float _delayBeforeExtendTimer = 0;

    public float _hookMaxLength;

    public MultipartHorizontalSprite _hookSprite;

    private bool _canRetract;

    void Update() {
        if (_hookSprite != null) {
            if (_delayBeforeExtendTimer < _delayBeforeExtend) {
                _delayBeforeExtendTimer += Time.deltaTime;
                return;
            }
            if (_canRetract) {
                if (_hookSprite._targetLength > 0) {
                    _hookSprite._targetLength -= _retractSpeed*Time.deltaTime;
                } else {
                    _canRetract = false;
                    // Clamps a negative overshoot back to zero before the next cycle begins.
                    _hookSprite._targetLength = 0;
                    _delayBeforeExtendTimer = 0;
                    _delayBeforeRetractTimer = 0;
                }
            } else {
                if (_hookSprite._targetLength < _hookMaxLength) {
                    // Growth stops on the first frame at or past the maximum, so it can overshoot:
                    // with a maximum of 10, a speed of 4 and one-second frames, it reaches 4, 8
                    // and then 12.
                    _hookSprite._targetLength += _extendSpeed*Time.deltaTime;
                } else if (_delayBeforeRetractTimer < _delayBeforeRetract) {
                    _delayBeforeRetractTimer += Time.deltaTime;
                } else {
                    _canRetract = true;
                }
            }
        }
    }
}
