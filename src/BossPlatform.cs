/*
 * Makes a platform that waits sunk near the ground, rises to the position it was placed at when
 * activated, stays solid for `_airTime` while its glow fades, and then drops back. `Start` records
 * the ground position (from a downward raycast) and the placed position, moves the platform to the
 * ground and marks it `GROUNDED`. `OnEnable` or `Activate` starts a rise. `Update` then drives the
 * cycle `RISING` → `RAISED` → `FALLING` → `GROUNDED`, and the collider is switched on only during
 * `RAISED`. `Deactivate` uses up the remaining air time, so the fall begins on the next `RAISED`
 * update.
 */
using UnityEngine;

public class BossPlatform : MonoBehaviour
{
    private enum PlatformState
    {
        RISING,
        RAISED,
        FALLING,
        GROUNDED
    }

    public float _airTime;
    public float _fadeTime;
    public float _raiseTime;

    public float _minGroundVariance;
    public float _maxGroundVariance = 0.0f;
    public float _inFrontOfPlayerTreshold = -0.3f;

    public Collider2D _collider;
    public tk2dSprite _onSprite;
    public tk2dSprite _offSprite;
    public GameObject _activationEnabler;

    private Rigidbody2D _rigidbody;

    private Vector2 _startPosition;
    private Vector2 _endPosition;

    private float _activeTimer;

    private bool _inFrontOfPlayer;

    PlatformState _state = PlatformState.RAISED;
    bool _initialized;

    void Start()
    {
        _rigidbody = GetComponent<Rigidbody2D>();

        // Casts straight down from the placed position against layer 16 only; the hit point
        // becomes the resting spot at the bottom of the travel.
        RaycastHit2D hit = Physics2D.Raycast(_rigidbody.position, Vector2.down, float.MaxValue, GameUtil.GetLayerMaskFromLayer(16));
        // Picks a random vertical offset between the two variance fields. For example, with min
        // -0.5, max 0 and `Random.value` 0.5 the offset is -0.25, which is not below the -0.3
        // threshold, so the platform sits behind the player.
        float variance = Mathf.Lerp(_minGroundVariance, _maxGroundVariance, Random.value);

        _inFrontOfPlayer = variance < _inFrontOfPlayerTreshold;

        // The start point is the ground hit shifted by the variance, and the end point is where
        // the platform was placed in the scene.
        _startPosition = new Vector2(hit.point.x, hit.point.y + variance);
        _endPosition = _rigidbody.position;

        // Moves the transform directly rather than the rigidbody, and keeps the current z so the
        // depth is unchanged.
        _rigidbody.transform.position = new Vector3(_startPosition.x, _startPosition.y, _rigidbody.transform.position.z);

        _collider.gameObject.SetActive(false);

        // Lower variance gives a higher sorting order, e.g. -0.25 → 25, so platforms set further
        // down draw over ones set higher. The on sprite is always placed one step above the off
        // sprite.
        _offSprite.SortingOrder = Mathf.RoundToInt(-variance * 100);
        _onSprite.SortingOrder = _offSprite.SortingOrder + 1;
        // The glow sprite starts fully transparent and only becomes visible in `Activate`.
        _onSprite.color = new Color(1, 1, 1, 0);

        if (_inFrontOfPlayer)
        {
            _offSprite.CachedRenderer.sortingLayerName = "Foreground_Back";
        }
        else
        {
            _offSprite.CachedRenderer.sortingLayerName = "UnderShadow_Far";
        }

        _onSprite.CachedRenderer.sortingLayerName = "UnderShadow_Front";

        // `Start` ends in `GROUNDED`. Unity runs the first `OnEnable` before `Start`, while
        // `_initialized` is still false, so the first rise comes from a later enable or from
        // `Activate`.
        _state = PlatformState.GROUNDED;
        _initialized = true;
    }

    void OnEnable()
    {
        // Only a grounded, initialized platform rises when enabled, and only if it has no enabler
        // object or that object is itself active.
        if (_initialized && _state == PlatformState.GROUNDED)
        {
            if (_activationEnabler == null || _activationEnabler.activeSelf)
            {
                Activate();
            }
        }
    }

    void OnDisable()
    {
        if (_initialized)
        {
            // Resetting to `GROUNDED` lets the next enable start a fresh rise. The position is not
            // changed here, because `Activate` snaps it back to the start point.
            _state = PlatformState.GROUNDED;
        }
    }

    public void Activate()
    {
        _rigidbody.position = _startPosition;
        // Uses a constant upward speed of distance over `_raiseTime`: a 3-unit rise with
        // `_raiseTime` 0.5 moves at 6 units per second.
        _rigidbody.velocity = Vector2.up * ((_endPosition.y - _startPosition.y) / _raiseTime);
        _activeTimer = 0;
        _state = PlatformState.RISING;
        _onSprite.color = Color.white;

        // The collider stays off until the platform reaches the top. Meanwhile the off sprite
        // moves to the front layer for as long as the platform is up.
        _collider.gameObject.SetActive(false);
        _offSprite.CachedRenderer.sortingLayerName = "UnderShadow_Front";
    }

    public void Deactivate()
    {
        if (_initialized)
        {
            // Setting the timer to `_airTime` makes the next `RAISED` update meet `_activeTimer >=
            // _airTime` and start the fall. A rising platform therefore falls right after reaching
            // the top, unless `Activate` resets the timer first.
            _activeTimer = _airTime;
        }
    }

    void Update()
    {
        if (!_initialized)
        {
            return;
        }

        switch (_state)
        {
            case PlatformState.RISING:
                // Snaps to the exact end point to remove any overshoot from the last physics step
                // before turning the collider on.
                if (_rigidbody.position.y >= _endPosition.y)
                {
                    _rigidbody.velocity = Vector2.zero;
                    _rigidbody.position = _endPosition;
                    _collider.gameObject.SetActive(true);
                    _state = PlatformState.RAISED;
                }
                break;

            case PlatformState.RAISED:
                _activeTimer += Time.deltaTime;

                // The fade covers the last `_fadeTime` seconds. With `_airTime` 3 and `_fadeTime`
                // 1 the fade starts at 2, and at 2.5 the glow alpha is 0.5.
                float fadeStarsAt = _airTime - _fadeTime;

                if (_activeTimer > fadeStarsAt)
                {
                    _onSprite.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), (_activeTimer - fadeStarsAt) / (_airTime - fadeStarsAt));
                }

                if (_activeTimer >= _airTime)
                {
                    _state = PlatformState.FALLING;
                    _collider.gameObject.SetActive(false);
                    _onSprite.color = new Color(1, 1, 1, 0);
                }
                break;

            case PlatformState.FALLING:
                // Accelerates the fall by 34 units per second squared each frame; adding
                // `Vector2.zero` has no effect.
                _rigidbody.velocity += Vector2.zero + Vector2.down * 34 * Time.deltaTime;
                // When the platform reaches the start height it is snapped there, stopped, and
                // given back the sorting layer that `Start` chose for it.
                if (_rigidbody.position.y <= _startPosition.y)
                {
                    _rigidbody.velocity = Vector2.zero;

                    _rigidbody.position = _startPosition;

                    _state = PlatformState.GROUNDED;

                    if (_inFrontOfPlayer)
                    {
                        _offSprite.CachedRenderer.sortingLayerName = "Foreground_Back";
                    }
                    else
                    {
                        _offSprite.CachedRenderer.sortingLayerName = "UnderShadow_Far";
                    }
                }
                break;
        }
    }
}
