/*
 * Turns child objects on at random, at most once per room unless toggling on enable is set.
 * ExecuteToggle first switches every listed object off. It then works out a probability from
 * _probability and, when a generation flag is required, the odd of that flag on the nearest
 * SectionGenerator. ExecuteToggleInternal, which subclasses replace, uses that probability to turn
 * objects back on. Afterwards, during play, the inactive leftovers are destroyed and both arrays
 * are nulled, which makes every later ExecuteToggle return at once.
 */
using UnityEngine;
using UnityEngine.Serialization;

// randomly toggle a child of gameobject, sometimes to be used with SectionGenerator (generationFlags needed)

public class RandomToggle : MonoBehaviour, IRoomRandomness
{
    public bool _toggleOnEnable;

    public GenerationFlag _requiredFlag;

    public GameObject[] objectsToToggle;
    public GameObject[] _noFlagObjectsToToggle;

    // Cached value
    private SectionGenerator _generator;
    [Range(0.0f,1.0f),FormerlySerializedAs("probability")]
    [SerializeField]
    private float _probability = 1.0f; // 1 to be reverse compatible
    /// <summary>
    /// True when no flag is required, or when the cached generator holds the flag. The generator is
    /// only cached inside ExecuteToggle, so before the first toggle a required flag always reads as
    /// not allowed.
    /// </summary>
    protected bool FlagAllowToggle()
    {
        return _requiredFlag == GenerationFlag.NONE || _generator != null && _generator._generationFlags.Find(p => p.flag == _requiredFlag) != null;
    }

    private bool _hasBeenToggled;

    public void ApplyRoomRandomness()
    {
        ExecuteToggle();
    }

    /// <summary>
    /// Skips the toggle if generation already ran it through ApplyRoomRandomness, so a room is not
    /// rolled twice.
    /// </summary>
    protected virtual void Start()
    {
        if (!_hasBeenToggled)
        {
            ExecuteToggle();
        }
    }

    /// <summary>
    /// Re-rolls only after a first toggle has happened, so the first enable before Start does not
    /// toggle as well as Start.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (_toggleOnEnable && _hasBeenToggled)
        {
            ExecuteToggle();
        }
    }

    public void ExecuteToggle()
    {
        // Both arrays are null after DestroyUnusedContent, so this return ends all later toggles.
        if (objectsToToggle == null || _noFlagObjectsToToggle == null)
            return;

        _hasBeenToggled = true;
        if (_generator == null && _requiredFlag != GenerationFlag.NONE)
        {
            _generator = GetComponent<SectionGenerator>();
            if (_generator == null)
            {
                _generator = GameUtil.GetComponentInParentIncludingInactives<SectionGenerator>(gameObject);
            }
        }
        
        // The chance scales by the flag's odd. For example, _probability 0.5 with a flag odd of
        // 0.4 gives 0.2.
        float effectiveProbability = _probability;
        if (_requiredFlag != GenerationFlag.NONE && _generator != null)
        {
            GenerationFlagAndOdd generationFlagOdd = _generator._generationFlags.Find(p => p.flag == _requiredFlag);
            if (generationFlagOdd != null)
            {
                effectiveProbability *= generationFlagOdd.odd;
            }
        }

        foreach (GameObject gameObject in objectsToToggle)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Debug.LogWarning("Error on " + this.gameObject.name + GameUtil.GetComponentInParentIncludingInactives<RoomDefinition>(this.gameObject).gameObject.name);
            }
        }
        foreach (GameObject gameObject in _noFlagObjectsToToggle)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Debug.LogWarning("Error on " + this.gameObject.name + GameUtil.GetComponentInParentIncludingInactives<RoomDefinition>(this.gameObject).gameObject.name);
            }
        }

        ExecuteToggleInternal(effectiveProbability);

        // toggle on enable means that destroying unused content will prevent the toggle from ever working again
        if (!_toggleOnEnable && Application.isPlaying)
        {
            DestroyUnusedContent();
        }
    }

    /// <summary>
    /// Each object gets its own roll. Flagged objects can light only when the flag allows, and
    /// no-flag objects only when it does not, so at most one of the two lists ever lights.
    /// </summary>
    protected virtual void ExecuteToggleInternal(float effectiveProbability)
    {
        foreach (GameObject gameObject in objectsToToggle)
        {
            if (UnityEngine.Random.value <= effectiveProbability && FlagAllowToggle() && gameObject != null)
            {
                gameObject.SetActive(true);
            }
        }

        foreach (GameObject gameObject in _noFlagObjectsToToggle)
        {
            if (UnityEngine.Random.value <= effectiveProbability && !FlagAllowToggle() && gameObject != null)
            {
                gameObject.SetActive(true);
            }
        }
    }

    // Used when this random toggle will be toggled in run time
    // Make sure effectiveProbability is set at 100% or the objects can not all be toggled
    public void ActivateAll()
    {
        foreach (GameObject gameObject in objectsToToggle)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(true);
            }
        }
    }
    public void DeactivateAll()
    {
        foreach (GameObject gameObject in objectsToToggle)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Destroys only the objects left inactive by the roll, then drops both arrays.
    /// </summary>
    virtual public void DestroyUnusedContent()
    {
        foreach (GameObject gameObject in objectsToToggle)
        {
            if (gameObject != null && gameObject.activeSelf == false)
            {
                Destroy(gameObject);
            }
        }

        foreach (GameObject gameObject in _noFlagObjectsToToggle)
        {
            if (gameObject != null && gameObject.activeSelf == false)
            {
                Destroy(gameObject);
            }
        }

        objectsToToggle = null;
        _noFlagObjectsToToggle = null;
    }
}
