/*
 * Turns a pawn into an object that damage can push or destroy. Awake finds the Rigidbody2D on this
 * object or above it and the Pawn under that body, and while enabled, Pushed listens to the pawn's
 * Damaged event. Destroy-type damage zeroes health. Push-type damage launches the body, may refill
 * health and records the damaging pawn as owner, while other damage is undone when normal damage
 * is not allowed. FixedUpdate slows the body linearly each step and clears the owner once it has
 * stopped.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class PushableObject : MonoBehaviour {

	//==========================================
	// - Fields
	//==========================================
    
    public float _damage;
    public float _basePushSpeed = 25f;
    public float _pushSpeedPerExtraDamage = 3f;
    public float _damageTreshold = 20f;
    public float _pushDrag = 4f;
    public bool _usePawnDirection = true;

    public bool _canReceiveNormalDamage;

    public List<DamageType> _destroyTypes = new List<DamageType>();
    public List<DamageType> _pushTypes = new List<DamageType>();
    public List<GameObject> _enableWhenPushed = new List<GameObject>();

    private Pawn _pawn;
    private Rigidbody2D _rigidBody;

	//==========================================
	// - Methods
	//==========================================

    void Awake()
    {
        // Both the Pawn lookup and the body come from the object found here, so a missing
        // Rigidbody2D in this object or its parents makes this line throw.
        Transform parent = GetComponentInParent<Rigidbody2D>().transform;

        _pawn = parent.GetComponentInChildren<Pawn>();
        _rigidBody = parent.GetComponent<Rigidbody2D>();
    }

    void OnEnable()
    {
        // _damage is copied into the pawn on every enable, and subscribing here pairs with the
        // unsubscribe in OnDisable so the handler is never added twice.
        _pawn.damage = _damage;
        _pawn.Damaged += Pushed;
    }

    void OnDisable()
    {
        _pawn.Damaged -= Pushed;
        CancelInvoke();
    }

	void FixedUpdate ()
	{
        if (_rigidBody.velocity.sqrMagnitude > 0)
        {
            // Linear drag: speed falls by _pushDrag per second without reversing, e.g. speed 10
            // with drag 4 and a 0.02 s step becomes 9.92, clamped at 0.
            _rigidBody.velocity = Mathf.Max(_rigidBody.velocity.magnitude - _pushDrag * Time.fixedDeltaTime, 0) * _rigidBody.velocity.normalized;
        }
        else if (_pawn.pawnOwner != null)
        {
            // Ownership lasts only while the body moves, so a resting object no longer credits the
            // last pusher.
            _pawn.pawnOwner = null;
        }
	}

    void Pushed(DamageDefine damageDefine)
    {
        // Destroy types are checked first, so a damage matching both lists destroys rather than
        // pushes.
        if (_destroyTypes.Any(d => damageDefine.IsDamageType(d)))
        {
            _pawn.health = 0; 
            
        }
        else if (_pushTypes.Any(d => damageDefine.IsDamageType(d)))
        {
            // By default the push points away from where the damage came from.
            Vector2 pushDirection = (Vector2)_rigidBody.transform.position - damageDefine.origin;

            // specific case for env
            if (_usePawnDirection && damageDefine.pawn != null)
            {
                Rigidbody2D body = damageDefine.pawn.GetComponentInParent<Rigidbody2D>();
                if (body)
                {
                    // When the damaging pawn has a rigidbody, its BehaviourManager's
                    // lastActiveDirection replaces the origin-based direction.
                    pushDirection = body.transform.GetComponentInChildren<BehaviourManager>().lastActiveDirection;
                }
            }

            // Speed grows with damage above the threshold: defaults with 30 damage give 25 + (30 -
            // 20) * 3 = 55, while low damage lowers the speed but never below 0.
            _rigidBody.velocity = pushDirection.normalized * Mathf.Max(_basePushSpeed + (damageDefine.damage - _damageTreshold) * _pushSpeedPerExtraDamage, 0);

            if (!_canReceiveNormalDamage)
            {
                // Refilling health cancels the damage that caused the push.
                _pawn.health = _pawn.maxHealth;
            }

            _pawn.pawnOwner = damageDefine.pawn;

            foreach (GameObject g in _enableWhenPushed)
            {
                g.SetActive(true);
            }
        }
        else if (!_canReceiveNormalDamage)
        {
            _pawn.health = _pawn.maxHealth;
        }
    }
}
