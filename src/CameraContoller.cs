/*
 * Moves and zooms a tk2dCamera so it frames every registered CameraBounds, plus recently removed
 * bounds that shrink toward the main frame. CameraBounds register through AddFollowObject and
 * RemoveFollowObject, and a removal with a non-negative decay time leaves a DecayingCameraBound
 * behind. Each tick UpdateController ages the decaying bounds, takes the union of all boxes,
 * biases the centre toward the first follow object, and eases position and zoom at a speed that
 * CalculateSpeedModifier picks by bound priority. It ticks in FixedUpdate when the player's body
 * is not interpolated and in LateUpdate otherwise. LateUpdate then shifts the camera to keep the
 * player near the screen.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

// Controls Camera Moove

public class CameraContoller : MonoBehaviour
{
    /// <summary>
    /// Snapshot of a removed CameraBounds. It stays in UpdateCamera's union, shrinking and
    /// drifting, until decayTimer exceeds decayTime. A value of -1 in either out field means it is
    /// not set.
    /// </summary>
    public class DecayingCameraBound
    {
        public Bounds bounds;
        public float decayTime;
        public float decayTimer;
        public float cameraSpeedModifier;
        public float outCameraSpeedModifier;
        public float outSpeedAdjustTime;
        public int priority;
        public GameObject cameraBoundsGo;
        public Vector3 initialPosition;
        public Vector3 initialScale;
    }

    [Range(0, 1)]
    public float _minZoom = 0.2f;
    [Range(0, 2)]
    public float _maxZoom = 1.0f;
    /// <summary>
    /// Extra margin: the inverted zoom is multiplied by 1 plus this value, so 0.1 divides the final
    /// zoom by 1.1.
    /// </summary>
    [Range(0, 1)]
    public float _bufferRatio = 0.1f;
    /** how much the character is allowed to be off center (in the edge of the camera) in the opposite direction it is moving.
     *	range from 0.5 (character is in the middle of the screen) to 1 (character is outside the camera view) */
    [Range(0, 1), SerializeField]
    float _characterEdgeRatio = 0.15f;
    /// <summary>
    /// Weight that pulls the camera centre from the union centre toward the first follow object.
    /// Any value pushed with AddCharacterBiasChange replaces it, and the largest pushed value wins.
    /// </summary>
    [Range(0, 1), SerializeField]
    float _characterBias = 0.2f;
    public float _cameraAdjustRate = 10.0f;
    public float _speedModifierAdjustTime = 2.0f;
    public float _characterBiasAdjustRate = 0.12f;

    tk2dCamera _camera;
    /// <summary>
    /// Active bounds. Index 0 is the one the character bias pulls toward, which is why
    /// AddFollowObject inserts bounds under _onlyConsiderChildOf at the front.
    /// </summary>
    List<CameraBounds> _followObjects = new List<CameraBounds>();
    List<DecayingCameraBound> _decayingBounds = new List<DecayingCameraBound>();

    /// <summary>
    /// Applied speed multiplier. MoveCamera eases it from _previousSpeedModifier to
    /// _targetSpeedModifier while _speedAdjustTimer counts down to zero.
    /// </summary>
    float _speedModifier = 1.0f;
    float _targetSpeedModifier = 1.0f;
    float _previousSpeedModifier;
    float _speedAdjustTimer;
    float _usedSpeedModifierAdjustTime = -1.0f; // deals with priority bounds
    float _usedCharacterBias;
    int _usedSpeedPriority;

    // clamping bounds to the character
    float _usedClampFactor;

    /// <summary>
    /// Overrides pushed by other components, where the largest entry wins. List.Remove drops only
    /// the first equal value, so each removal must pass exactly the value that was added.
    /// </summary>
    List<float> _maxZoomChanges = new List<float> ();

    /// <summary>
    /// These follow the same largest-wins rule for characterEdgeRatio and characterBias.
    /// </summary>
    List<float> _characterEdgeChanges = new List<float> ();
    List<float> _characterBiasChanges = new List<float>();

    float _defaultSpeedModifier = 1.0f;

    /// <summary>
    /// Frame time at 60 fps. MoveCamera averages it with the real frame time, so the easing step
    /// varies only half as much with frame rate.
    /// </summary>
    const float TARGET_DELTATIME = 1.0f / 60.0f;

    bool _forcePlayerInCamera = true;

    bool _preventNonPersistentBounds = false;

    /// <summary>
    /// Goes false while clamping is off and stays false after clamping is turned back on, until a
    /// frame needs no correction. This keeps the camera from jumping to a player left outside the
    /// limits.
    /// </summary>
    bool _isPlayerLockedInCamera = true;

    Transform _onlyConsiderChildOf;

    #region public interface

    /// <summary>
    /// Setting this does not change the target speed. The value is read only when
    /// CalculateSpeedModifier runs: on a bound add or remove, a decay expiry, a lock or a level
    /// change.
    /// </summary>
    public float defaultSpeedModifier
    {
        get
        {
            return _defaultSpeedModifier;
        }
        set
        {
            _defaultSpeedModifier = value;
        }
    }

    public bool forcePlayerInCamera
    {
        get
        {
            return _forcePlayerInCamera;
        }
        set
        {
            _forcePlayerInCamera = value;
        }
    }

    public float characterEdgeRatio
    {
        get
        {
            return _characterEdgeChanges.Count > 0 ? _characterEdgeChanges.Max() : _characterEdgeRatio;
        }
    }

    public float characterBias
    {
        get
        {
            return _characterBiasChanges.Count > 0 ? _characterBiasChanges.Max() : _characterBias;
        }
    }

    public List<CameraBounds> followObjects
    {
        get
        {
            return _followObjects;
        }
    }

    public List<DecayingCameraBound> decayingBounds 
    {
        get
        {
            return _decayingBounds;
        }
    }

    public Transform onlyConsiderChildOf 
    {
        get 
        {
            return _onlyConsiderChildOf;
        }
        set 
        {
            _onlyConsiderChildOf = value;
        }
    }

    #endregion

    void Awake()
    {
        _camera = GetComponentInChildren<tk2dCamera>();
        _targetSpeedModifier = _speedModifier;
        _usedCharacterBias = _characterBias;
        // Starting clamp factor: with an edge ratio of 0.15, the player may sit 0.425 of the
        // screen width or height from the centre.
        _usedClampFactor = 0.5f * (1.0f - _characterEdgeRatio);

        // On a level change, decaying bounds are dropped and the speed target is recomputed.
        LevelLoader.GetInstance().LevelChanged += ResetCamera;

        if ( _onlyConsiderChildOf == null ) 
        {
            _onlyConsiderChildOf = GameUtil.PlayerObject.transform;
        }

        UpdateController();
    }

    void LateUpdate()
    {
        // An interpolated body is moved every rendered frame, so the camera follows it here; a
        // non-interpolated body is followed from FixedUpdate instead.
        UnityEngine.RigidbodyInterpolation2D interpStatus = GameUtil.PlayerObject.GetComponent<Rigidbody2D>().interpolation;
        if (interpStatus != RigidbodyInterpolation2D.None)
        {
            UpdateController();
        }

        _usedCharacterBias = Mathf.MoveTowards(_usedCharacterBias, characterBias, _characterBiasAdjustRate * Time.deltaTime);

        if (_forcePlayerInCamera)
        {
            // we are clamping the position of the character so it stays inside the camera bounds
            Vector3 camPos = transform.position;
            Vector3 playerPos = GameUtil.PlayerObject.transform.position;

            Vector3 difPos = playerPos - camPos;

            // Allowed offset as a fraction of screen size: an edge ratio of 0.15 gives 0.425,
            // leaving 0.075 of the screen between the player and the edge.
            float pastEdgeFactor = 0.5f * (1.0f - characterEdgeRatio);
            float pastEdgeX = Mathf.Abs(difPos.x) - (pastEdgeFactor * _camera.ScreenExtents.width);
            float pastEdgeY = Mathf.Abs(difPos.y) - (pastEdgeFactor * _camera.ScreenExtents.height);
            // Inside both limits the factor resets. Otherwise it grows to the smaller axis ratio
            // and keeps that value across frames until the player is back inside, so only the
            // excess is corrected. Example: screen 20x10, factor 0.425, offset (12, 5) gives
            // max(0.425, min(0.6, 0.5)) = 0.5, so the camera moves 2 in x and 0 in y.
            if (pastEdgeX <= 0.0f && pastEdgeY <= 0.0f)
            {
                _usedClampFactor = pastEdgeFactor;
            }
            else
            {
                // if we need to move the camera more than usual to contain the character
                _usedClampFactor = Mathf.Max(_usedClampFactor, 
                                    Mathf.Min(Mathf.Abs(difPos.x) / _camera.ScreenExtents.width,
                                              Mathf.Abs(difPos.y) / _camera.ScreenExtents.height));

                // update the movements needed to contain the character
                pastEdgeX = Mathf.Abs(difPos.x) - (_usedClampFactor * _camera.ScreenExtents.width);
                pastEdgeY = Mathf.Abs(difPos.y) - (_usedClampFactor * _camera.ScreenExtents.height);
            }
            camPos.x += Mathf.Sign(difPos.x) * Mathf.Max(0, pastEdgeX);
            camPos.y += Mathf.Sign(difPos.y) * Mathf.Max(0, pastEdgeY);

            if (camPos != transform.position)
            {
                if (_isPlayerLockedInCamera)
                {
                    transform.position = camPos;
                }
            }
            else
            {
                _isPlayerLockedInCamera = true;
            }
        }
        else
        {
            _isPlayerLockedInCamera = false;
        }
    }

    void FixedUpdate()
    {
        UnityEngine.RigidbodyInterpolation2D interpStatus = GameUtil.PlayerObject.GetComponent<Rigidbody2D>().interpolation;
        if (interpStatus == RigidbodyInterpolation2D.None)
        {
            UpdateController();
        }
    }

    /// <summary>
    /// Decaying bounds are aged, and expired ones removed, before framing, so the union uses this
    /// tick's timers and speed target.
    /// </summary>
    void UpdateController()
    {
        UpdateDecayingBounds();
        UpdateCamera(snapCamera: false);
    }

    void ResetCamera()
    {
        _decayingBounds.Clear();
        CalculateSpeedModifier(); // we must calculate the bounds before changing the camera
    }

    void UpdateDecayingBounds()
    {
        foreach ( DecayingCameraBound boundInfo in _decayingBounds )
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so decay times are in
            // seconds on either update path.
            boundInfo.decayTimer += Time.deltaTime;
        }

        int oldCount = _decayingBounds.Count;

        // A bound is removed once its timer strictly exceeds its decay time; a decay time of 0
        // lasts until the next tick with a positive delta.
        _decayingBounds.RemoveAll(p => p.decayTimer > p.decayTime);

        // At least one decaying bound finished
        if ( _decayingBounds.Count < oldCount )
        {
            CalculateSpeedModifier();
        }
    }

    void MoveCamera(float targetZoom, Vector3 targetPosition, bool snapCamera)
    {
        // With a zero delta, such as a time scale of 0, nothing moves, not even a snap.
        if ( Time.deltaTime == 0.0f )
        {
            return;
        }

        // There may lag spikes, this is a way to mitigate that
        float deltaTime = Time.deltaTime < 0.026f ? Time.deltaTime : Time.smoothDeltaTime; 

        if ( snapCamera )
        {
            transform.position = targetPosition;

            _camera.ZoomFactor = targetZoom;
        }
        else
        {
            // SmoothStep runs from the previous value at ratio 1 to the target at ratio 0.
            // Example: previous 1, target 0.5, adjust time 2 and 1 second left give ratio 0.5 and
            // a modifier of 0.75.
            if ( _speedAdjustTimer > 0.0f )
            {
                _speedModifier = Mathf.SmoothStep(_targetSpeedModifier, _previousSpeedModifier, _speedAdjustTimer / _usedSpeedModifierAdjustTime);
                _speedAdjustTimer -= deltaTime;
            }
            else
            {
                _speedModifier = _targetSpeedModifier;
            }

            // Zoom and position both close the gap by the SmoothStep of one step factor. Rate 10
            // and modifier 1 at 60 fps give 10 x 1/60 ≈ 0.167, eased to about 0.074, so each frame
            // covers roughly 7% of the remaining gap.
            _camera.ZoomFactor = Mathf.SmoothStep(_camera.ZoomFactor, targetZoom, _cameraAdjustRate * _speedModifier * Mathf.Lerp(TARGET_DELTATIME, deltaTime, 0.5f));
            transform.position = Vector3.Lerp(transform.position, targetPosition, Mathf.SmoothStep(0, 1, _cameraAdjustRate * _speedModifier * Mathf.Lerp(TARGET_DELTATIME, deltaTime, 0.5f)));
        }
    }

    public void UpdateCamera(bool snapCamera)
    {
        // With no follow objects the camera stays put, even if decaying bounds remain.
        if ( _followObjects.Count == 0)
        {
            return;
        }

        // First we calculate the bounds using only the _followObjects

        // Get initial bounds
        CameraBounds firstBounds = _followObjects[0];
        // Bounds is a struct, so these edits work on a copy. The centre goes to world space, and
        // only the x and y extents take the lossy scale.
        Bounds cameraBounds = firstBounds._cameraBounds;
        Transform boundsTransform = firstBounds.transform;

        // Consider the transform in the bounds stored in _followObjects
        cameraBounds.center = boundsTransform.TransformPoint(cameraBounds.center);
        cameraBounds.extents = new Vector3(cameraBounds.extents.x * boundsTransform.lossyScale.x,
                                           cameraBounds.extents.y * boundsTransform.lossyScale.y,
                                           cameraBounds.extents.z);

        // The constructor takes a size, so the extents are doubled. cameraBounds itself is kept
        // for the character bias below.
        Bounds minimumBoundsToContainBuffer = new Bounds (cameraBounds.center, cameraBounds.extents * 2.0f);

        // Expand the bounds again if needed
        for (int i = 1; i < _followObjects.Count; i++)
        {
            CameraBounds currentBounds = _followObjects[i];
            Bounds currentCameraBounds = currentBounds._cameraBounds;
            Transform currentBoundsTransform = currentBounds.transform;

            // Consider the transform in the bounds stored in _followObjects
            currentCameraBounds.center = currentBoundsTransform.TransformPoint(currentCameraBounds.center);
            currentCameraBounds.extents = new Vector3(currentCameraBounds.extents.x * currentBoundsTransform.lossyScale.x,
                                                      currentCameraBounds.extents.y * currentBoundsTransform.lossyScale.y,
                                                      currentCameraBounds.extents.z);

            minimumBoundsToContainBuffer.Encapsulate(currentCameraBounds);
        }

        // We will now interpolate the center of the decaying cameras so they slowly return to the center of the bounds given by _followObjects
        Vector3 mainBoundsCenter = minimumBoundsToContainBuffer.center;
        for (int i = 0; i < _decayingBounds.Count; i++)
        {
            DecayingCameraBound boundInfo = _decayingBounds[i];
            // ratio eases from 1 at removal to 0 at decayTime. At half the decay time the box sits
            // midway toward the follow-object centre, at half its size.
            float ratio = Mathf.SmoothStep(1.0f, 0.0f, boundInfo.decayTimer / boundInfo.decayTime);
            Bounds currentBounds = boundInfo.bounds;

            currentBounds.center = (boundInfo.initialPosition * ratio) + (mainBoundsCenter * (1.0f - ratio));
            currentBounds.extents = new Vector3(currentBounds.extents.x * boundInfo.initialScale.x *ratio,
                                                currentBounds.extents.y * boundInfo.initialScale.y *ratio,
                                                currentBounds.extents.z);

            minimumBoundsToContainBuffer.Encapsulate(currentBounds);
        }

        // Calculate the new position for the camera taking in account the bias to the character
        Vector2 oldCameraCenter = minimumBoundsToContainBuffer.center;
        // Example: bias 0.2, union centre (10, 0) and first bounds centre (0, 0) give (8, 0); the
        // camera keeps its own z.
        Vector2 newCameraCenter = oldCameraCenter * (1.0f-_usedCharacterBias) + ((Vector2)cameraBounds.center * _usedCharacterBias);
        Vector3 newCameraPos = new Vector3(newCameraCenter.x, newCameraCenter.y, transform.position.z);

        // Calculate the new zoom for the camera taking notice of the belonging constraints
        float zoomX = minimumBoundsToContainBuffer.extents.x / _camera.nativeResolutionWidth;
        float zoomY = minimumBoundsToContainBuffer.extents.y / _camera.nativeResolutionHeight;
        // The tighter axis decides the zoom. Example: native 1920x1080 at 100 pixels per metre
        // with union extents (4.8, 2.7) gives 0.5 on both axes; the buffer makes it 0.55, for a
        // zoom of about 1.82, which the default range then clamps to 1.
        float invertedZoom = Mathf.Max(zoomX, zoomY) * _camera.CameraSettings.orthographicPixelsPerMeter * 2.0f;
        invertedZoom *= (1.0f + _bufferRatio); // Add a little buffer room
        float finalCameraZoom = 1.0f / invertedZoom;
        finalCameraZoom = Mathf.Clamp(finalCameraZoom, _minZoom, GetCurrentMaxZoom());

        MoveCamera(finalCameraZoom, newCameraPos,  snapCamera);
    }

    public void AddFollowObject(CameraBounds cameraBounds) 
    {
        if ( _onlyConsiderChildOf == null ) 
        {
            _onlyConsiderChildOf = GameUtil.PlayerObject.transform;
        }

        // Each bound under _onlyConsiderChildOf goes to index 0, so the latest one added drives
        // the character bias. Other bounds are appended, or ignored while locked.
        if ( cameraBounds.transform.IsChildOf( _onlyConsiderChildOf ) ) 
        {
            _followObjects.Insert(0, cameraBounds);
        }
        else if (!_preventNonPersistentBounds )
        {
            _followObjects.Add(cameraBounds);
        }

		CalculateSpeedModifier();
    }

    public void RemoveFollowObject(CameraBounds cameraBounds)
    {
        _followObjects.Remove(cameraBounds);

        // Any non-negative decay time, including 0, leaves a decaying copy; a negative one drops
        // the bound at once.
        if ( cameraBounds._boundDecayTime >= 0.0f )
        {
            AddDecayingCameraBound(cameraBounds);
        }

		CalculateSpeedModifier();
    }

    /** prevents normal bounds from being added */
    public void LockAllNonPersistentFollowObjects() 
    {
        // Only character bounds stay. Decaying bounds are cleared too, so nothing else keeps the
        // frame wide.
        _followObjects.RemoveAll(p => !p.transform.IsChildOf(_onlyConsiderChildOf));

        _decayingBounds.Clear();

        // we have to calculate the bounds before locking the camera
        CalculateSpeedModifier();

        _preventNonPersistentBounds = true;
    }

    /// <summary>
    /// This only lifts the block: bounds removed by the lock return only when their CameraBounds is
    /// enabled again.
    /// </summary>
    public void UnlockAllNonPersistentFollowObjects() 
    {
            _preventNonPersistentBounds = false;
    }

    /// <summary>
    /// The lowest _speedPriority wins, with ties going to the larger modifier. A decaying bound
    /// wins only with a strictly lower priority, and then uses its out values.
    /// </summary>
    void CalculateSpeedModifier()
    {
        // -1 marks no winner. A winner with a negative modifier also falls back to
        // defaultSpeedModifier.
        float newSpeedModifier = -1.0f;
        bool isTargetSpeedModifierInstantaneous = true;
        float inStartSpeedModifier = -1.0f;
        _usedSpeedModifierAdjustTime = _speedModifierAdjustTime;
        _usedSpeedPriority = int.MaxValue;

        foreach ( CameraBounds boundsInfo in _followObjects )
        {
            if (boundsInfo._speedPriority < _usedSpeedPriority)
            {
                newSpeedModifier = boundsInfo._cameraSpeedModifier;
                _usedSpeedPriority = boundsInfo._speedPriority;
                inStartSpeedModifier = boundsInfo._inStartingSpeedModifier;
                
                if ( boundsInfo._advancedOptions && boundsInfo._inSpeedAdjustTime >= 0.0f )
                {
                    isTargetSpeedModifierInstantaneous = false;
                    _usedSpeedModifierAdjustTime = boundsInfo._inSpeedAdjustTime;
                }
            }
            else if (boundsInfo._speedPriority == _usedSpeedPriority && boundsInfo._cameraSpeedModifier > newSpeedModifier)
            {
                newSpeedModifier = boundsInfo._cameraSpeedModifier;
                inStartSpeedModifier = boundsInfo._inStartingSpeedModifier;
                
                if ( boundsInfo._advancedOptions && boundsInfo._inSpeedAdjustTime >= 0.0f )
                {
                    isTargetSpeedModifierInstantaneous = false;
                    _usedSpeedModifierAdjustTime = boundsInfo._inSpeedAdjustTime;
                }
            }
        }

        foreach (DecayingCameraBound boundsInfo in _decayingBounds)
        {
            float endModifier = boundsInfo.outCameraSpeedModifier == -1.0f ? boundsInfo.cameraSpeedModifier : boundsInfo.outCameraSpeedModifier;

            if (boundsInfo.priority < _usedSpeedPriority)
            {
                newSpeedModifier = endModifier;
                _usedSpeedPriority = boundsInfo.priority;

                if ( boundsInfo.outSpeedAdjustTime >= 0.0f )
                {
                    _usedSpeedModifierAdjustTime = boundsInfo.outSpeedAdjustTime;
                }

                inStartSpeedModifier = -1.0f;
                isTargetSpeedModifierInstantaneous = true;
            }
        }

        // use default camera speed if no speed bound is detected
        newSpeedModifier = newSpeedModifier >= 0.0f ? newSpeedModifier : defaultSpeedModifier;

        // Nothing changes unless the target differs, or the winner brings a positive in-start
        // value that differs from the stored previous or target value. Otherwise an ongoing ease
        // carries on.
        if ( newSpeedModifier != _targetSpeedModifier || (inStartSpeedModifier > 0.0f && (inStartSpeedModifier != _previousSpeedModifier || inStartSpeedModifier != _targetSpeedModifier)) )
        {
            // Easing starts from the in-start value when one is given, else from the applied
            // value, so a change mid-ease does not jump.
            _previousSpeedModifier = inStartSpeedModifier > 0.0f ? inStartSpeedModifier : _speedModifier;
            _targetSpeedModifier = newSpeedModifier;

            // we don't allow instantaneous speed change because it's cool to see the camera slowly moving in place
            if ( isTargetSpeedModifierInstantaneous && newSpeedModifier < _speedModifier && inStartSpeedModifier <= 0.0f )
            {
                // Example: with no in-time or in-start value, a change from 1 to 0.5 applies at
                // once, while 0.5 to 1 eases over _usedSpeedModifierAdjustTime.
                _speedModifier = newSpeedModifier;
                _speedAdjustTimer = 0.0f;
            }
            else
            {
                _speedAdjustTimer = _usedSpeedModifierAdjustTime;
            }
        }
    }

    /// <summary>
    /// Converts the bounds as UpdateCamera does, when a transform is given. It then requires all
    /// four x/y corners inside a screen-sized rect centred on the camera.
    /// </summary>
    bool IsInCamera(Transform boundsTransform, Bounds cameraBounds)
    {
        Bounds currentBounds = cameraBounds;
        if ( boundsTransform != null )
        {
            currentBounds.center = boundsTransform.TransformPoint(currentBounds.center);
            currentBounds.extents = new Vector3(currentBounds.extents.x * boundsTransform.lossyScale.x,
                currentBounds.extents.y * boundsTransform.lossyScale.y,
                currentBounds.extents.z);
        }

        Vector3 vectorBR = new Vector3(currentBounds.min.x, currentBounds.max.y, currentBounds.max.z);
        Vector3 vectorTL = new Vector3(currentBounds.max.x, currentBounds.min.y, currentBounds.max.z);

        Rect screenExtents = _camera.ScreenExtents;
        screenExtents.position = (Vector2)transform.position - new Vector2(screenExtents.width * 0.5f, screenExtents.height * 0.5f);

        return screenExtents.Contains(vectorBR) && screenExtents.Contains(vectorTL) && screenExtents.Contains(currentBounds.max) && screenExtents.Contains(currentBounds.min);
    }

    void AddDecayingCameraBound(CameraBounds cameraBound)
    {
        DecayingCameraBound cameraBoundsInfo = new DecayingCameraBound();
        cameraBoundsInfo.bounds = cameraBound._cameraBounds;
        cameraBoundsInfo.cameraBoundsGo = cameraBound.gameObject;
        cameraBoundsInfo.decayTime = cameraBound._boundDecayTime;
        cameraBoundsInfo.initialPosition = cameraBound.transform.TransformPoint(cameraBound._cameraBounds.center);
        cameraBoundsInfo.initialScale = cameraBound.transform.lossyScale;
        cameraBoundsInfo.cameraSpeedModifier = cameraBound._cameraSpeedModifier;
        cameraBoundsInfo.priority = cameraBound._speedPriority;
        cameraBoundsInfo.outCameraSpeedModifier = cameraBound._advancedOptions ? cameraBound._outCameraSpeedModifier : -1.0f;
        cameraBoundsInfo.outSpeedAdjustTime = cameraBound._advancedOptions ? cameraBound._outSpeedAdjustTime : -1.0f;
        _decayingBounds.Add(cameraBoundsInfo);
    }

    public void AddMaxZoomChange(float maxZoom)
    {
        _maxZoomChanges.Add(maxZoom);
    }

    public void RemoveMaxZoomChange(float maxZoom)
    {
        _maxZoomChanges.Remove(maxZoom);
    }

    public void AddCharacterBiasChange(float characterBias)
    {
        _characterBiasChanges.Add(characterBias);
    }

    public void RemoveCharacterBiasChange(float characterBias)
    {
        _characterBiasChanges.Remove(characterBias);
    }

    public void AddCharacterEdgeChange(float characterEdge)
    {
        _characterEdgeChanges.Add(characterEdge);
    }

    public void RemoveCharacterEdgeChange(float characterEdge)
    {
        _characterEdgeChanges.Remove(characterEdge);
    }

    public float GetCurrentMaxZoom()
    {
        // With any override present, _maxZoom is ignored, so an override can lower the limit as
        // well as raise it.
        if ( _maxZoomChanges.Count == 0 )
        {
            return _maxZoom;
        }

        float maxZoom = 0.0f;
        for(int i = 0; i < _maxZoomChanges.Count; i++)
        {
            if ( _maxZoomChanges[i] > maxZoom )
            {
                maxZoom = _maxZoomChanges[i];
            }
        }

        return maxZoom;
    }
}
