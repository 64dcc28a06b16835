/*
 * Sets the damage of the pawn found under the nearest parent Rigidbody2D from balance data, once
 * in Start and again on every later enable. The first OnEnable runs before Start, while _pawn is
 * still null, so it does nothing.
 */
using UnityEngine;


public class ChangePawnDamage : MonoBehaviour
{
	[UnityEngine.HideInInspector]
	[SerializeField]
    private float _damage;
    public BalanceDataBundle _damageData;

    private Pawn _pawn;

    void OnValidate()
    {
        if (!_damageData.defaultValueSet)
        {
            _damageData.defaultValue = _damage;
        }
    }

    void Start ()
    {
        Transform trs = GetComponentInParent<Rigidbody2D>().transform;
        _pawn = trs.GetComponentInChildren<Pawn>();

        if (_pawn != null)
        {
            _pawn.damage = _damageData.GetValue();
        }
    }

    void OnEnable ()
    {
        if (_pawn != null)
        {
            _pawn.damage = _damageData.GetValue();
        }
    }
}
