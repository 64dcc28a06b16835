using System.Collections.Generic;
using UnityEngine;

public class CircularArrayOnUiWatcherState : MonoBehaviour
{
    public UIWatchable _uiWatchable;
    public GameObject _objectRefToArray;    //This is a child of the array parent, we will clone him to create more
    public GameObject _arrayParent;
    public float _arrayTotalAngle;
    public Vector3 _rotationAxis = new Vector3(0, 0, 1);

    private List<GameObject> _objectList = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        _objectRefToArray.SetActive(false);
    }

    void OnEnable()
    {
        _uiWatchable.MaxValueChanged += MaxValueChanged;
        UpdateArray();
    }

    void OnDisable()
    {
        _uiWatchable.MaxValueChanged -= MaxValueChanged;
    }

    void MaxValueChanged(float newMaxValue)
    {
        UpdateArray();
    }

    /// <summary>
    /// One element is the reference object itself, so a max of 5 needs 4 clones. The total angle is
    /// split into max+1 steps, placing clones at step 1..max, centered on zero.
    /// </summary>
    void UpdateArray()
    {
        // A max below 1 leaves the array unchanged.
        int uiValueMax = (int)_uiWatchable.GetMaxValue() - 1; //The reference object is already there so we get max - 1
        if(uiValueMax < 0)
        {
            return;
        }
        //Create objects until we have reached the max value
        if(_objectList.Count < uiValueMax)
        {
            int nbNewObjects = uiValueMax - _objectList.Count;
            for (int i = 0; i < nbNewObjects; i++)
            {
                GameObject newObj = Instantiate(_objectRefToArray, _arrayParent.transform);
                newObj.transform.localPosition = Vector3.zero;
                newObj.transform.localRotation = Quaternion.identity;
                newObj.name = "ArrayObject" + _objectList.Count.ToString();

                _objectList.Add(newObj);
            }
        }
        //Get the angle difference between each block based on the total angle
        float angleDifference = _arrayTotalAngle / (uiValueMax + 1);

        for(int i = 1; i <= uiValueMax; i++)
        {
            //Position the objects in the circle
            _objectList[i - 1].transform.localRotation = Quaternion.Euler(_rotationAxis.x * (angleDifference * i - _arrayTotalAngle / 2),
                                                                         _rotationAxis.y * (angleDifference * i - _arrayTotalAngle / 2),
                                                                         _rotationAxis.z * (angleDifference * i - _arrayTotalAngle / 2));
            _objectList[i - 1].SetActive(true);
        }

        // Extra clones left over from a larger earlier max are hidden, not destroyed.
        if (_objectList.Count > uiValueMax)
        {
            for (int i = uiValueMax; i < _objectList.Count; i++)
            { 
                _objectList[i].SetActive(false);
            }
        }
    }
}
