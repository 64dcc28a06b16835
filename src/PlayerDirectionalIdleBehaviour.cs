using UnityEngine;

public class PlayerDirectionalIdleBehaviour : PlayerIdleBehaviour
{
    public Vector2 _requiredDirection = Vector2.down;
    //Sloppy tolerance, but since vector2 comparison is poop this is needed. New Input can't come soon enough :-()
    public float _tolerance = 0.2f;

    protected override void ExecuteInternal()
    {
        // Leaving the required direction ends the idle, but the base idle still runs once more on
        // this same frame.
        if (!CheckDirectionCondition())
        {
            Terminate();
        }

        base.ExecuteInternal();
    }

    private bool CheckDirectionCondition()
    {
        return (Vector2.Dot(_manager._controller.GetInputDirection(), _requiredDirection) >= (1.0f - _tolerance));
    }

    public override bool CanExecute()
    {
        // Entry needs only the held direction, with no base idle condition.
        return CheckDirectionCondition();
    }
}
