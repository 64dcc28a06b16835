/*
 * Each time it is enabled, starts a coroutine that switches on up to `nbToEnable` of the listed
 * cooldown objects that are available, picking each with `SelectCooldownGroup` (random by default)
 * and optionally waiting `_timeBetweenEnable` between picks. Disabling stops any picks still
 * pending. Subclasses change only the selection rule.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;
using System.Collections.Generic;

public class ToggleCooldownObjectOnEnable : MonoBehaviour
{
    public float _timeBetweenEnable;
    public bool _canUseSameMultipleTime;

    public int nbToEnable = 1;

    /// <summary>
    /// Values serialized under the field name `_platformsGroups` still load into this list.
    /// </summary>
    [FormerlySerializedAs("_platformsGroups")]
    public List<BaseCooldownObject> _cooldownObjects = new List<BaseCooldownObject>();

    void OnEnable()
    {
        StartCoroutine("EnableGroups");
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator EnableGroups()
    {
        // Availability is checked once at the start, so objects that become available during the
        // waits are not added.
        List<BaseCooldownObject> validGroups = new List<BaseCooldownObject>();

        foreach (var group in _cooldownObjects)
        {
            if (group.IsAvailable())
            {
                validGroups.Add(group);
            }
        }

        for (int i = 0; i < nbToEnable; ++i)
        {
            if (validGroups.Count > 0)
            {
                BaseCooldownObject selectedGroup = SelectCooldownGroup(validGroups);


                // Turning the object off and then on makes its `OnEnable` run again even if it was
                // already active.
                selectedGroup.gameObject.SetActive(false);
                selectedGroup.gameObject.SetActive(true);
                selectedGroup.ResetCooldown();

                // A pick leaves the list unless reuse is allowed and the object is still available
                // after its cooldown was reset.
                if (!_canUseSameMultipleTime || !selectedGroup.IsAvailable())
                {
                    validGroups.Remove(selectedGroup);
                }

                if (_timeBetweenEnable > 0)
                {
                    yield return new WaitForSeconds(_timeBetweenEnable);
                }
            }
            else
            {
                break;
            }
        }
    }

    protected virtual BaseCooldownObject SelectCooldownGroup(List<BaseCooldownObject> validGroups)
    {
        // Picks uniformly at random; the integer `Random.Range` excludes the upper bound.
        return validGroups[Random.Range(0, validGroups.Count)];
    }
}
