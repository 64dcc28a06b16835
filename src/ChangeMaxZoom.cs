using UnityEngine;

/**
 * We need a new script for this one because CameraZoomBounds cannot change to bounds type without being removed
 * and added to the follow objects in CameraController again, and this substraction of the bounds type doesn't work
 * because it's in the update function.
 **/
public class ChangeMaxZoom : MonoBehaviour
{
    public float _maxZoom = 1.0f;
    public float _interpTime = 1.0f;
    public AnimationCurve _transitionCurve; //outcurve var name

    CameraContoller _cameraController;
    bool _startCameraUpdate;
    float _cameraZoomOnEnable; // assigned on enable with the value of the old inverted zoom
    float _currentCameraZoom; //starting value
    float _timeSinceStarted; //= 0f

    protected virtual void OnEnable()
    {
        if (_cameraController == null)
        {
            _cameraController = Camera.main.transform.GetComponentInParent<CameraContoller>();
        }

        // With zero time the target is applied at once; otherwise Update ramps from the max zoom
        // read at enable.
        if (_interpTime == 0.0f)
        {
            _cameraController.AddMaxZoomChange(_maxZoom);
            _currentCameraZoom = _maxZoom;
        }
        else
        {
            _cameraZoomOnEnable = _cameraController.GetCurrentMaxZoom();
            _startCameraUpdate = true;
        }
    }

    protected virtual void OnDisable()
    {
        if (_cameraController != null)
        {
            // Removes the last value added by Update; with instant mode this removes _maxZoom.
            _cameraController.RemoveMaxZoomChange(_currentCameraZoom);
        }
        _timeSinceStarted = 0f;
        _startCameraUpdate = false;
        _currentCameraZoom = 0f;
    }

    // we need to override usual behaviour on reset to store values only once before using the selected curve
    void Reset ()
    {
        _transitionCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f); //sets _transitionCurve to an interpolation lineal curve
    }

    void Update()
    {
        // _cameraController == null is solving the bug found when pasing through the doors

        if ((_startCameraUpdate == true) && (_cameraController != null))
        {

            // mathematical part of the output curve level or depth (0 to 1)
            _timeSinceStarted += Time.deltaTime;
            // The curve is sampled past 1 once time exceeds _interpTime, and Update keeps running
            // each frame.
            float percentageComplete = _timeSinceStarted / _interpTime;

            // sets the actual value of zoom in gameObject
            _currentCameraZoom = _cameraController.GetCurrentMaxZoom();

            // changes it "seamlessly" (bypasses the Curve) to get a valuable amplitude in the interpolation
            _cameraController.RemoveMaxZoomChange(_currentCameraZoom); 

            // changes the value of the amplitude of the vector achieving _maxZoom (1f) through
            // the chosen curve mathematically evaluated and located in the percentage between 0 and 1
            _currentCameraZoom = Mathf.Lerp(_cameraZoomOnEnable, _maxZoom, _transitionCurve.Evaluate(percentageComplete));
            _cameraController.AddMaxZoomChange(_currentCameraZoom);
        }
    }
}
