/*
 * Stretches this object's x scale by the ratio of the UI camera's target aspect to its native
 * aspect, keeping y and z, and recalculates whenever the video settings change.
 */
using UnityEngine;

public class UpdateScaleWithScreenSize : MonoBehaviour
{
    private tk2dCamera _uiCamera;
    private Vector3 _initialScale;
    private bool _isInitialized;

    private void Start()
    {
        _uiCamera = GameUtil.UICamera.GetComponentInParent<tk2dCamera>();
        _initialScale = transform.localScale;
        _isInitialized = true;

        UpdateScale ();
        SaveManager.GetInstance ().saveOptions.VideoSettingsChangedDelegate += UpdateScale;
    }

    private void OnEnable()
    {
        // On the first enable, OnEnable runs before Start, so this flag leaves the first
        // subscription to Start and UpdateScale is not registered twice.
        if (_isInitialized) {
            UpdateScale ();
            SaveManager.GetInstance ().saveOptions.VideoSettingsChangedDelegate += UpdateScale;
        }
    }

    private void OnDisable()
    {
        SaveManager.GetInstance ().saveOptions.VideoSettingsChangedDelegate -= UpdateScale;
    }

    private void UpdateScale()
    {
        Vector2 targetRes = _uiCamera.TargetResolution;
        Vector2 nativeRes = _uiCamera.NativeResolution;
        if (targetRes != nativeRes) {
            // A 2560×1080 target against a 1920×1080 native resolution gives aspects of about 2.37
            // and 1.78, so the ratio is about 1.33.
            float scaleRatio = (targetRes.x / targetRes.y) / (nativeRes.x / nativeRes.y);
            gameObject.transform.localScale = new Vector3(scaleRatio * _initialScale.x, _initialScale.y, _initialScale.z);
        }
        else {
            transform.localScale = _initialScale;
        }
    }
}
