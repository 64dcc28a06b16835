/*
 * Keeps its GameObject in PlayerTarget's decoy list only while the component is enabled.
 */
using UnityEngine;

public class PlayerDecoy : MonoBehaviour
{

    void OnEnable()
    {
        PlayerTarget._playerDecoys.Add(this.gameObject);
    }

    void OnDisable()
    {
        PlayerTarget._playerDecoys.Remove(this.gameObject);
    }
}
