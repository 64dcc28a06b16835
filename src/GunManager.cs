/*
 * Holds the gun's ammo and its movement modifiers, and registers itself as GameUtil.GunManager in
 * Awake. The maximum is base ammo plus extra ammo, and changing either one notifies watchers of
 * the new maximum. Setting ammo clamps it into [0, maxAmmo] and reports the change along with the
 * new value.
 */
using UnityEngine;

public class GunManager : UIWatchable {
    private int _baseAmmo;
    private int _extraAmmo;
    private int _ammo;
    private float _playerGunKnockBackModifier = 1;
    private float _gunHorizontalMovementModifier = 1;

    public float playerGunKnockBackModifier {
        get {
            return _playerGunKnockBackModifier;
        }
        set {
            _playerGunKnockBackModifier = value;
        }
    }

    public float gunHorizontalMovementModifier {
        get {
            return _gunHorizontalMovementModifier;
        }
        set {
            _gunHorizontalMovementModifier = value;
        }
    }

    void Awake() {
        GameUtil.GunManager = this;
        NotifyMaxValueChanged(maxAmmo);
        // Starts full, using whatever base and extra ammo are set by this point.
        _ammo = maxAmmo;
    }

    public override float GetProgress() {
        return ((float)ammo)/maxAmmo;
    }

    public override float GetMaxValue() {
        return maxAmmo;
    }

    public bool CanShootGun() {
        // A maxAmmo of 0 allows shooting with no ammo.
        return ammo > 0 || maxAmmo == 0;
    }

    public int maxAmmo {
        get {
            return _baseAmmo + _extraAmmo;
        }
    }

    public int baseAmmo {
        set {
            _baseAmmo = value;
            NotifyMaxValueChanged(maxAmmo);
        }
    }

    public int extraAmmo {
        get {
            return _extraAmmo;
        }
        set {
            _extraAmmo = value;
            NotifyMaxValueChanged(maxAmmo);
        }
    }

    public int ammo {
        get {
            return _ammo;
        }
        set {
            // With maxAmmo 5 and ammo 2, setting 9 stores 5 and notifies (3, 5), while an
            // unchanged result sends nothing.
            int realValue = Mathf.Clamp(value, 0, maxAmmo);
            if (_ammo != realValue) {
                int oldAmmo = _ammo;
                _ammo = realValue;
                NotifyValueChanged(realValue - oldAmmo, realValue);
            }
        }
    }
}
