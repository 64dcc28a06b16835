/*
 * Ground attack variant that also requires the stick to point near _requiredDirection, with a dot
 * product of at least 0.8.
 */
using UnityEngine;

public class PlayerDirectionalAttackBehaviour : PlayerAttackBehaviour
{
    public Vector2 _requiredDirection;

    protected override bool CheckAttackCondition()
    {
        return base.CheckAttackCondition() && CheckDirectionCondition();
    }

    protected virtual bool CheckDirectionCondition()
    {
        Vector2 normalizedInput = _manager._controller.GetInputDirection();
        // Mirroring x to the positive side lets one right-facing _requiredDirection match left and
        // right input alike.
        normalizedInput.x = Mathf.Abs(normalizedInput.x);

        return Vector2.Dot(normalizedInput, _requiredDirection) >= 0.8f;
    }
}
