/*
 * Draws a tutorial indicator near the hook point the player would aim at. On diagonal input it
 * asks HookShotPointManager for the best point within _maxHookLength, and keeps the previous
 * target when none is found. _hookLine is shown only while the target lies strictly between the
 * minimum and maximum distances.
 */
using UnityEngine;

public class TutorialHookLine : MonoBehaviour {
    public tk2dSprite _hookLine;

    public float _minHookLenght = 5;

    public float _maxHookLength = 50;

    private Vector2 _direction;

    private Vector3 _playerPosition;

    private HookShotPoint _currentTarget;

    private HookShotPoint _lastTarget;

    private float _distance;

    void Update () {
        _direction = GameUtil._playerInput.GetInputDirection();
        _playerPosition = GameUtil.PlayerObject.transform.position;

        _lastTarget = _currentTarget;
        if (_direction.x != 0 && _direction.y != 0) {
            // Each query also records its result as the manager's last used point, which the next
            // query scores lower.
            _currentTarget = HookShotPointManager.GetInstance().GetClosestPoint(_playerPosition, _direction, _maxHookLength);
            if (_currentTarget == null)
                _currentTarget = _lastTarget;
            // The distance is refreshed only when a query runs, so it stays stale while the input
            // is not diagonal.
            if (_currentTarget != null) _distance = Vector2.Distance(_currentTarget.transform.position, _playerPosition);
        }
        if (_currentTarget != null && _distance > _minHookLenght && _distance < _maxHookLength) {
            if (!_hookLine.gameObject.activeSelf) {
                _hookLine.gameObject.SetActive(true);
            }
            _hookLine.transform.position = _currentTarget.transform.position;
            _hookLine.transform.rotation = Quaternion.identity;
            Quaternion newRotation = Quaternion.FromToRotation(Vector2.down, _playerPosition - _hookLine.transform.position);
            var angle = (_currentTarget.transform.position.x >= _playerPosition.x ?
                                -Quaternion.Angle(_hookLine.transform.rotation, newRotation) - 90 :
                                Quaternion.Angle(_hookLine.transform.rotation, newRotation) - 90);
            var r = Mathf.PI * angle / 180;
            _hookLine.transform.rotation = newRotation;
            // The offset moves the indicator toward the player: a target directly above gives an
            // angle of -90 and an offset of (0, -d), and one straight to the right gives -180 and
            // (-d, 0).
            var movement = new Vector3(Mathf.Cos(r), Mathf.Sin(r)) * _currentTarget._tutorialIndicatorDistance;
            _hookLine.transform.position += movement;
        } else {
            _hookLine.gameObject.SetActive(false);
        }
    }
}
