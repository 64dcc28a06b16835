/*
 * On Start, treats the object as flipped when the watched transform's world x scale is negative,
 * then enables one list and disables the other. With no transform set, it counts as unflipped. The
 * check is applied only once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ToggleIfHorizontalFlip : MonoBehaviour
{
    public Transform _transformToWatch; //transform to use as a reference.
    public GameObject[] _objectsToEnable;
    public GameObject[] _objectsToDisable;
    private bool _isFlipped;

    void Start()
    {
        ApplyFlip();
    }

    void ApplyFlip()
    {
        bool flip = false;
        if(_transformToWatch != null)
        {
            if (_transformToWatch.lossyScale.x < 0)
            {
                flip = true;
            }
        }
       
        foreach (GameObject obj in _objectsToEnable)
        {
            obj.SetActive(flip);
        }
        
        foreach (GameObject obj in _objectsToDisable)
        {
            obj.SetActive(!flip);
        }

        _isFlipped = flip;
    }
}
