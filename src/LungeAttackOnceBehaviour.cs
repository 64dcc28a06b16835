/*
 * Lunge variant whose range and sight checks always pass, leaving only the base conditions.
 */
using UnityEngine;

public class LungeAttackOnceBehaviour : LungeAttackBehaviour
{
    protected override bool AttackCanExecute()
    {
        return true;
    }
}
