/*
 * Grows a CameraBounds box so that additional players stay inside it, with the box from Awake as
 * the smallest size per side. Each frame it measures, for each player, the distance from the bound
 * object to that player plus _playerBuffer. It caps the total width and height at _maxSize times
 * the multiplier set by ModifyMaxSize. Each side's extent then eases toward its target at
 * _adjustRate units per second, and the box is written back to the bound.
 */
using UnityEngine;

public class RescaleCameraBoundWithAdditionalPlayers : MonoBehaviour
{
    public Vector2 _maxSize;
    public float _playerBuffer = 10;
    public float _adjustRate = 10;
    public CameraBounds _cameraBoundToRescale;

    /// <summary>
    /// Kept separately because Update overwrites the bound's box every frame, and the extents are
    /// always rebuilt from this copy.
    /// </summary>
    Bounds _initialBounds;
    float _currentSizeMultiplier = 1;

    /// <summary>
    /// These start at zero, so the box grows from its center out to the initial extents over the
    /// first frames.
    /// </summary>
    float _usedLeftExtraExtent;
    float _usedRightExtraExtent;
    float _usedUpExtraExtent;
    float _usedDownExtraExtent;

    void Awake()
    {
        _initialBounds = _cameraBoundToRescale._cameraBounds;
    }

    void Update()
    {
        float leftDist = _initialBounds.extents.x;
        float rightDist = _initialBounds.extents.x;
        float bottomDist = _initialBounds.extents.y;
        float topDist = _initialBounds.extents.y;

        for (int i = 0; i < GameUtil.nbAdditionalPlayer; i++)
        {
            Vector2 playerPos = GameUtil.GetAdditionalPlayer(i).transform.position;
            leftDist = Mathf.Max(leftDist, _cameraBoundToRescale.transform.position.x - playerPos.x + _playerBuffer);
            rightDist = Mathf.Max(rightDist, playerPos.x - _cameraBoundToRescale.transform.position.x + _playerBuffer);

            // topDist is built from how far a player is below the bound, and it is applied to the
            // downward extent.
            topDist = Mathf.Max(topDist, _cameraBoundToRescale.transform.position.y - playerPos.y + _playerBuffer);
            bottomDist = Mathf.Max(bottomDist, playerPos.y - _cameraBoundToRescale.transform.position.y + _playerBuffer);
        }

        // normalize size
        if (leftDist + rightDist > _maxSize.x * _currentSizeMultiplier)
        {
            // Each side first gets up to half the cap, then the leftover. For example, with cap
            // 40, left 30 and right 15: the clamps give 20 and 15, 5 remains, and the result is 25
            // and 15, which totals 40.
            float clampedLeftDist = Mathf.Min(_maxSize.x * _currentSizeMultiplier * 0.5f, leftDist);
            float clampedRightDist = Mathf.Min(_maxSize.x * _currentSizeMultiplier * 0.5f, rightDist);
            float remainingSize = _maxSize.x * _currentSizeMultiplier - clampedLeftDist - clampedRightDist;
            leftDist = clampedLeftDist + Mathf.Min(remainingSize, leftDist - clampedLeftDist);
            rightDist = clampedRightDist + Mathf.Min(remainingSize, rightDist - clampedRightDist);
        }


        if (bottomDist + topDist > _maxSize.y * _currentSizeMultiplier)
        {
            float clampedTopDist = Mathf.Min(_maxSize.y * _currentSizeMultiplier * 0.5f, topDist);
            float clampedBottomDist = Mathf.Min(_maxSize.y * _currentSizeMultiplier* 0.5f, bottomDist);
            float remainingSize = _maxSize.y * _currentSizeMultiplier - clampedTopDist - clampedBottomDist;
            topDist = clampedTopDist + Mathf.Min(remainingSize, topDist - clampedTopDist);
            bottomDist = clampedBottomDist + Mathf.Min(remainingSize, bottomDist - clampedBottomDist);
        }

        // MoveTowards limits each side's change to _adjustRate * deltaTime, so camera limits shift
        // smoothly instead of jumping.
        _usedDownExtraExtent = Mathf.MoveTowards(_usedDownExtraExtent, topDist, _adjustRate * Time.deltaTime);
        _usedUpExtraExtent = Mathf.MoveTowards(_usedUpExtraExtent, bottomDist, _adjustRate * Time.deltaTime);
        _usedLeftExtraExtent = Mathf.MoveTowards(_usedLeftExtraExtent, leftDist, _adjustRate * Time.deltaTime);
        _usedRightExtraExtent = Mathf.MoveTowards(_usedRightExtraExtent, rightDist, _adjustRate * Time.deltaTime);

        Bounds newBounds = _initialBounds;
        newBounds.SetMinMax(new Vector3(newBounds.center.x - _usedLeftExtraExtent, newBounds.center.y - _usedDownExtraExtent, newBounds.center.z),
                            new Vector3(newBounds.center.x + _usedRightExtraExtent, newBounds.center.y + _usedUpExtraExtent, newBounds.center.z));
        _cameraBoundToRescale._cameraBounds = newBounds;
    }

    public void ModifyMaxSize(float sizeMultiplier)
    {
        // Takes effect in the next Update, and shrinking is eased like any other change.
        _currentSizeMultiplier = sizeMultiplier;
    }
}
