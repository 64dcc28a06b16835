/*
 * Mirrors one Pawn's damage and reinitialize events into static events, so listeners can subscribe
 * once and hear from every registered pawn. While enabled, the component adds its _pawn to the
 * shared activePlayerPawns list and attaches forwarding handlers. OnDisable undoes both, so the
 * list and subscriptions follow the component's enabled state. Each handler re-raises the pawn's
 * event with the same arguments on the matching static event. _pawn must be set before the
 * component is enabled, because OnEnable uses it at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalPlayerPawn : MonoBehaviour {
    public Pawn _pawn;

    /// <summary>
    /// Shared by all instances. A pawn appears once for each enabled component that points at it,
    /// and Remove takes out one entry.
    /// </summary>
    static List<Pawn> _activePlayerPawns = new List<Pawn>();
    public static List<Pawn> activePlayerPawns {
        get {
            return _activePlayerPawns;
        }
    }

    public static ActionDelegate<System.Action<float, DamageDefine, Pawn, bool>> RealDealtDamage = new ActionDelegate<System.Action<float, DamageDefine, Pawn, bool>>();
    public static ActionDelegate<System.Action<DamageDefine>> Damaged = new ActionDelegate<System.Action<DamageDefine>>();
    public static ActionDelegate<System.Action<DamageDefine, Pawn>> DealtDamage = new ActionDelegate<System.Action<DamageDefine, Pawn>>();
    public static ActionDelegate<System.Action> Reinitialize = new ActionDelegate<System.Action>();

    void OnEnable() {
        _activePlayerPawns.Add(_pawn);
        _pawn.RealDealtDamage += RealDamageEventHandler;
        _pawn.Damaged += EventHandler;
        _pawn.DealtDamage += DamageEventHandler;
        _pawn.Reinitialize += ReinitializedHandler;
    }

    void OnDisable() {
        _activePlayerPawns.Remove(_pawn);
        _pawn.RealDealtDamage -= RealDamageEventHandler;
        _pawn.Damaged -= EventHandler;
        _pawn.DealtDamage -= DamageEventHandler;
        _pawn.Reinitialize -= ReinitializedHandler;
    }

    void RealDamageEventHandler(float realDamage, DamageDefine damageDefine, Pawn pawnDamaged, bool wasAlreadyDead) {
        ActionDelegateOverride.Invoke(RealDealtDamage, realDamage, damageDefine, pawnDamaged, wasAlreadyDead);
    }

    void EventHandler(DamageDefine damageDefine) {
        ActionDelegateOverride.Invoke(Damaged, damageDefine);
    }

    void DamageEventHandler(DamageDefine damageDefine, Pawn target) {
        ActionDelegateOverride.Invoke(DealtDamage, damageDefine, target);
    }

    void ReinitializedHandler() {
        ActionDelegateOverride.Invoke(Reinitialize);
    }

}
