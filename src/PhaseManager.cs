/*
 * Splits a boss fight into phases keyed by health ratio. `Start` finds the boss pawn beside the
 * nearest parent `Rigidbody2D`, subscribes to its value changes, sorts the phases by ascending
 * ratio and enters the highest one. Each health change picks the matching phase. `ChangePhase`
 * turns on only that phase's objects and switches on the triggers of every phase stepped through.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PhaseManager : MonoBehaviour
{
    [System.Serializable]
    public class PhaseDefine
    {
        public float healthRatio;
        [Tooltip("Will be deactivated once this phase is over.")]
        public GameObject[] phaseObjects;
        [Tooltip("Will remain active even after this phase ends.")]
        public GameObject[] phaseTriggers;
    }

    public List<PhaseDefine> _phases;

    Pawn _pawn;
    PhaseDefine _currentPhase;

    void Start()
    {
        Transform root = GetComponentInParent<Rigidbody2D>().transform;
        _pawn = root.GetComponentInChildren<Pawn>();

        _pawn.ValueChanged += BossHealthChanged;

        // Sorting ascending makes `Last()` the phase with the highest ratio and lets
        // `FirstOrDefault` in `BossHealthChanged` pick the lowest matching threshold.
        _phases.Sort((PhaseDefine p1, PhaseDefine p2) => { return p1.healthRatio.CompareTo(p2.healthRatio); });
        _currentPhase = _phases.Last();

        // `_currentPhase` equals the new phase here, so the index difference is 0 and only the
        // last phase's triggers are switched on.
        ChangePhase(_phases.Last());
    }

    void OnDestroy()
    {
        if (_pawn != null)
        {
            _pawn.ValueChanged -= BossHealthChanged;
        }
    }

    void BossHealthChanged(float healthChange, float newHealth)
    {
        // Picks the lowest ratio still above the health fraction. With ratios 0.3, 0.6 and 1.0,
        // health at 50% selects 0.6 and health at 20% selects 0.3. At full health none qualifies,
        // so the phase stays as it is.
        PhaseDefine newPhase = _phases.FirstOrDefault(phase => phase.healthRatio > (_pawn.health / _pawn.maxHealth));

        if (newPhase != null && newPhase != _currentPhase)
        {
            ChangePhase(newPhase);
        }
    }

    void ChangePhase(PhaseDefine newPhase)
    {
        int currentPhaseIndex = _phases.IndexOf(_currentPhase);
        int newPhaseIndex = _phases.IndexOf(newPhase);
        // The difference is positive when health drops to a lower phase. With current index 2 and
        // new index 0 it is 2, so phases 2, 1 and 0 fire their triggers. When the new index is
        // higher the difference is negative and no triggers fire.
        int phaseDelta = currentPhaseIndex - newPhaseIndex;

        for (int phaseIndex = 0; phaseIndex < _phases.Count; ++phaseIndex)
        {
            PhaseDefine phase = _phases[phaseIndex];

            foreach (GameObject go in phase.phaseObjects)
            {
                // Every phase's objects are set each time, active only for the new phase. These
                // entries are not null-checked, unlike the triggers below.
                go.SetActive(phase == newPhase);
            }

            if (phaseIndex <= currentPhaseIndex && (currentPhaseIndex - phaseIndex) <= phaseDelta)
            {
                foreach (GameObject go in phase.phaseTriggers)
                {
                    if (go != null)
                    {
                        go.SetActive(true);
                    }
                }
            }
        }

        _currentPhase = newPhase;
    }
}
