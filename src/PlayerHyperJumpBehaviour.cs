/*
 * Normal jump started by a HookShot press alone.
 */
using UnityEngine;

public class PlayerHyperJumpBehaviour : PlayerJumpBehaviour
{
    public override bool CanExecute()
    {
        return _manager._controller.GetButtonDown("HookShot");
    }
}
