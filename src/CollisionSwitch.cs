/*
 * Toggles a BaseSwitch when a collision or trigger hit comes from an allowed layer and carries a
 * matching damage type. Both physics callbacks feed TryToggleSwitch, which filters by source,
 * layer and damage, then turns the switch on, or off unless _canOnlyTurnOn is set. _wasJustToggled
 * blocks further toggles until Update finds none of this object's colliders touching an allowed
 * layer, so one lasting contact toggles only once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A switch which will listen for collisions with the set layers, and toggle when a hit is detected
/// </summary>
public class CollisionSwitch : BaseSwitch
{
    public bool         _canOnlyTurnOn;
    public LayerType [] _allowedCollisionLayers;
    public List<DamageType> _requiredDamageTypes = new List<DamageType>();
    public bool         _requireMainPlayerAsSource;
    [Tooltip("Disable the check that prevent damage with IGNORE_SWITCH property to work")]
    public bool _isNotARealSwitch;

    private bool _wasJustToggled;
    private Collider2D[] _colliders;

    void Awake()
    {
        // Cached for Update's contact check; only colliders on this GameObject, not its children.
        _colliders = GetComponents<Collider2D>();
    }

    //On collision, handle toggling
    void OnCollisionEnter2D(Collision2D coll)
    {
        TryToggleSwitch(coll.collider);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        TryToggleSwitch(other);
    }

    protected virtual void TryToggleSwitch(Collider2D 	collider)
    {
        // A collider whose rigidbody belongs to another object is rejected; a collider with no
        // attached rigidbody passes this filter.
        if (_requireMainPlayerAsSource)
        {
            if (collider.attachedRigidbody != null)
            {
                if (collider.attachedRigidbody.gameObject != GameUtil.PlayerObject)
                {
                    return;
                }
            }
        }

    	// Debounce: after a toggle, hits are ignored until Update clears the flag, except on a
    	// turn-on-only switch that also requires the player.
    	if (!_wasJustToggled || (_canOnlyTurnOn && _requireMainPlayerAsSource))
    	{
            // An empty layer list accepts every layer; otherwise the collider's layer must equal
            // one of the listed LayerType values.
            bool passesLayers = _allowedCollisionLayers.Length > 0 ? false : true;

            //Check to see if the layer is found in the allowed layers
            foreach (LayerType type in _allowedCollisionLayers)
            {
                if ((int)type == collider.gameObject.layer)
                {
                    passesLayers = true;
                    break;
                }
            }

            if (passesLayers == true)
            {
                bool passesDamageTypes = _requiredDamageTypes.Count == 0; // true in case of no damage types detected
                // if multiple damageOnCollide with multiple flag in one object      
                if (!passesDamageTypes)
                {
                    // Damage components are read from the collider's parent; a collider without
                    // a parent has none.
                    DamageOnCollide[] damageOnCollides = collider.transform.parent != null ? collider.transform.parent.GetComponents<DamageOnCollide>() : new DamageOnCollide[0];

                    foreach (DamageOnCollide damageOnCollide in damageOnCollides)
                    {
                        // A required type matches when all its bits are present in the component's
                        // flags, so required A matches A|B but required A|B does not match A.
                        // Components flagged IGNORE_SWITCH are then skipped unless
                        // _isNotARealSwitch.
                        int damageOnCollideDamageTypeIndex = _requiredDamageTypes.FindIndex(item => (item & damageOnCollide._damageType) == item);
                        if (!_isNotARealSwitch && (damageOnCollide._damageType & DamageType.IGNORE_SWITCH) != 0)
                        {
                            continue;
                        }
                        if (damageOnCollideDamageTypeIndex != -1)
                        {
                            passesDamageTypes = true;
                            break;
                        }
                    }
                }
                // else if bullet damage
                if (!passesDamageTypes)
                {
                    
                    // Checked only when no parent DamageOnCollide matched; the collider's own
                    // BulletDamage is tested with the same IGNORE_SWITCH and bit-subset rules.
                    BulletDamage bulletDamage = collider.GetComponent<BulletDamage>();
                    if (bulletDamage != null)
                    {
                        if (_isNotARealSwitch || (bulletDamage.GetDamageType() & DamageType.IGNORE_SWITCH) == 0)
                        {
                            int bulletDamageTypeIndex = _requiredDamageTypes.FindIndex(item => (item & bulletDamage.GetDamageType()) == item);

                            if (bulletDamageTypeIndex != -1)
                            {
                                passesDamageTypes = true;
                            }
                        }
                    }
                }
                // else if periodic damage
                if (!passesDamageTypes)
                {
                    // Last fallback: the collider's own PeriodicDamageOnCollision, under the same
                    // rules.
                    PeriodicDamageOnCollision periodicDamage = collider.GetComponent<PeriodicDamageOnCollision>();
                    if (periodicDamage != null)
                    {
                        if (_isNotARealSwitch || (periodicDamage._type & DamageType.IGNORE_SWITCH) == 0)
                        {
                            int periodicDamageTypeIndex = _requiredDamageTypes.FindIndex(item => (item & periodicDamage._type) == item);

                            if (periodicDamageTypeIndex != -1)
                            {
                                passesDamageTypes = true;
                            }
                        }
                    }
                }
                if (passesDamageTypes)
                {
                    // An inactive switch turns on; an active one turns off unless _canOnlyTurnOn.
                    if(!isActive)
                    {
                        ToggleSwitch(true);
                    }
                    else
                    {
                        if(!_canOnlyTurnOn)
                        {
                            ToggleSwitch(false);
                        }
                    }

                    // Set even when a turn-on-only switch was already on, so the debounce still
                    // applies.
                    _wasJustToggled = true;
                }
            }
    	}
    }

    void Update()
    {
        // Rebuilds the allowed-layers mask and keeps the debounce while any cached collider still
        // touches those layers; it clears on the first frame with no such contact.
        if (_wasJustToggled)
        {
            _wasJustToggled = false;
            int layerMask = 0;
            foreach (LayerType type in _allowedCollisionLayers)
            {
                // One bit per listed layer, so layers 8 and 9 give 768; a layer listed twice adds
                // its bit twice and carries into the next one.
                layerMask += 1 << (int) type;
            }

            foreach (Collider2D collider in _colliders)
            {
                if (collider.IsTouchingLayers(layerMask))
                {
                    _wasJustToggled = true;
                    break;
                }
            }
        }
    }
}
