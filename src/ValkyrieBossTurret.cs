/*
 * Switches a turret to its dead visuals when its pawn's health falls to zero. After `_deadTime`
 * seconds it restores the alive visuals and refills health to maximum. Disabling the turret hides
 * the dead visuals.
 */
using UnityEngine;

public class ValkyrieBossTurret : MonoBehaviour
{
    public Pawn _pawn;
    public GameObject _aliveState;
    public GameObject _deadState;
    public float _deadTime;

    float _deathTime;

    // Use this for initialization
    void Start()
    {
        _pawn.ValueChanged += HealthChanged;
    }

    void OnDestroy()
    {
        _pawn.ValueChanged -= HealthChanged;
    }

    void OnDisable()
    {
        // Only the dead object is hidden here; the alive object is left as it is.
        _deadState.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The respawn check relies on the alive object being inactive, and measures time from
        // level load to match the stamp set in `HealthChanged`.
        if (!_aliveState.activeSelf && (Time.timeSinceLevelLoad - _deathTime) >= _deadTime)
        {
            _aliveState.SetActive(true);
            _deadState.SetActive(false);
            _pawn.health = _pawn.maxHealth;
        }
    }

    void HealthChanged(float healthChange, float newHealth)
    {
        // Reads the pawn's health rather than the passed value, and stamps the time so `Update`
        // can count down the respawn.
        if (_pawn.health <= 0)
        {
            _aliveState.SetActive(false);
            _deadState.SetActive(true);
            _deathTime = Time.timeSinceLevelLoad;
        }
    }
}
