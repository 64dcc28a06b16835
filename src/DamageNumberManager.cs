/*
 * Shows floating damage numbers by reusing inactive instances from two pools, one for crits and
 * one for normal hits. Awake stores the component in a static field that GetInstance returns, so
 * the last instance to wake is the one callers reach. DisplayDamageNumber looks for an inactive
 * pooled object of the right kind and instantiates a new one from the matching template only when
 * none is free, so an instance becomes reusable once it is inactive.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DamageNumberManager : MonoBehaviour
{

    public GameObject _damageNumberTemplate;
    public GameObject _critDamageNumberTemplate;
    public GameObject _healDamageNumberTemplate;
    private static DamageNumberManager _instance; //its a singleton

    public float _positionRandomness = 1;
    public float _displayAdjustment = 3; //This is to make sure the numbers displayed doesn't look too low

    public bool _displayPlayerReceievedDamage;

    private List<GameObject> _spawnedDamageNumbers = new List<GameObject>();
    private List<GameObject> _spawnedCritDamageNumbers = new List<GameObject>();

    public void Awake()
    {
        _instance = this;
    }

    public static DamageNumberManager GetInstance()
    {
        return _instance;
    }

    public void DisplayDamageNumber(Vector2 position, float deltaHealth, bool isCrit, Pawn pawn)
    {
        // && binds tighter than ||, so this returns when player damage display is off and the pawn
        // is the player, or whenever the UI camera is disabled.
        if(!_displayPlayerReceievedDamage && pawn == GameUtil.PlayerPawn || !GameUtil.UICamera.enabled)
        {
            return;
        }

        // Only losses are shown, so zero and positive changes display nothing.
        if(deltaHealth < 0)
        {
            var damageNumber = GetAvailableDamageNumber(isCrit);
            if(damageNumber == null)
            {
                var usedPrefab = isCrit ? _critDamageNumberTemplate : _damageNumberTemplate;
                // A new instance is offset by a random point within a circle of radius
                // _positionRandomness and then parented under the manager.
                damageNumber = Instantiate(usedPrefab, position + Random.insideUnitCircle * _positionRandomness, Quaternion.identity);
                damageNumber.transform.parent = transform;
                if(isCrit)
                {
                    _spawnedCritDamageNumbers.Add(damageNumber);
                }
                else
                {
                    _spawnedDamageNumbers.Add(damageNumber);
                }
            }
            else
            {
                damageNumber.transform.position = position + Random.insideUnitCircle * _positionRandomness;
            }
            damageNumber.gameObject.SetActive(true);
            var text = damageNumber.GetComponentInChildren<TMP_Text>();
            // For example, deltaHealth -2.5 with adjustment 3 gives -7.5, which truncates to -7
            // and is shown as 7.
            text.text = Mathf.Abs((int)(deltaHealth * _displayAdjustment)).ToString();
        }
    }

    /// <summary>
    /// Linear scan that returns the first inactive object of the requested kind, or null when the
    /// pool is empty or every object in it is active.
    /// </summary>
    private GameObject GetAvailableDamageNumber(bool isCrit)
    {
        if(isCrit)
        {
            for(int i = 0; i < _spawnedCritDamageNumbers.Count; i++)
            {
                if(!_spawnedCritDamageNumbers[i].activeSelf)
                {
                    return _spawnedCritDamageNumbers[i];
                }
            }
        }
        else
        {
            for(int i = 0; i < _spawnedDamageNumbers.Count; i++)
            {
                if(!_spawnedDamageNumbers[i].activeSelf)
                {
                    return _spawnedDamageNumbers[i];
                }
            }
        }
        return null;
    }
}
