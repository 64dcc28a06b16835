using UnityEngine;

/// <summary>
/// Turns an effect on a pawn on when it takes damage carrying every flag of _damageType (POISON for
/// the poison effect), and off again once the effect's time is over: the hit's first type value
/// when _durationFromDamage is set and that value is positive (PoisonOnCollide passes its poison
/// duration there), otherwise _duration. A new hit while the effect runs starts its time again.
///
/// While the effect runs the objects in _objectsToActivate are active (a DamagePawnOverTime there
/// makes the poison tick). StopEffect ends it at once; when removed is true (the effect is taken
/// away before its time, as RemovePoisonOnCollide does) the objects in _enableWhenRemoved are
/// activated too.
///
/// The pawn is found under the parent Rigidbody2D when left empty.
/// </summary>
public class ActivateOnDamage : MonoBehaviour
{
	public Pawn _pawn;
	public DamageType _damageType = DamageType.POISON;
	public float _duration = 5f;
	public bool _durationFromDamage = true;
	public GameObject[] _objectsToActivate;
	public GameObject[] _enableWhenRemoved;

	private bool _isActive;
	private float _endTime;

	void Awake()
	{
		if (_pawn == null)
		{
			Rigidbody2D rb = GetComponentInParent<Rigidbody2D>();
			if (rb != null)
			{
				_pawn = rb.GetComponentInChildren<Pawn>();
			}
		}
	}

	void OnEnable()
	{
		if (_pawn != null)
		{
			_pawn.Damaged += PawnDamaged;
		}
	}

	void OnDisable()
	{
		if (_pawn != null)
		{
			_pawn.Damaged -= PawnDamaged;
		}
	}

	void PawnDamaged(DamageDefine damageDefine)
	{
		if (!damageDefine.IsDamageType(_damageType) || _pawn.health <= 0)
		{
			return;
		}

		float duration = _duration;
		if (_durationFromDamage && damageDefine.typeValues != null && damageDefine.typeValues.Length > 0 && damageDefine.typeValues[0] > 0)
		{
			duration = damageDefine.typeValues[0];
		}

		_endTime = Time.time + duration;
		if (!_isActive)
		{
			_isActive = true;
			SetActive(_objectsToActivate, true);
		}
	}

	void Update()
	{
		if (_isActive && Time.time >= _endTime)
		{
			StopEffect(false);
		}
	}

	/// <summary>
	/// Does nothing when the effect is not running.
	/// </summary>
	public void StopEffect(bool removed)
	{
		if (!_isActive)
		{
			return;
		}

		_isActive = false;
		SetActive(_objectsToActivate, false);

		if (removed)
		{
			SetActive(_enableWhenRemoved, true);
		}
	}

	void SetActive(GameObject[] objects, bool active)
	{
		if (objects == null)
		{
			return;
		}

		for (int i = 0; i < objects.Length; i++)
		{
			if (objects[i] != null)
			{
				objects[i].SetActive(active);
			}
		}
	}
}
