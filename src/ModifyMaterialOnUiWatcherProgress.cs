/*
 * Writes the watched value's progress into a named float property of the target's renderer
 * material each time the value or its maximum changes. Nothing is written on enable, so the
 * property keeps its old value until the first change event. Reading Renderer.material gives this
 * renderer its own material instance, so objects that share the material are unaffected.
 */
using UnityEngine;

public class ModifyMaterialOnUiWatcherProgress : MonoBehaviour
{
    //This script will change a float property of a Material according to a UIWatcher
    public UIWatchable _uiWatchable;
    public GameObject _objectToUpdate;
    public string _propertyToUpdate;

    void OnEnable()
    {
        _uiWatchable.MaxValueChanged += MaxValueChanged;
        _uiWatchable.ValueChanged += ValueChanged;
    }

    void OnDisable()
    {
        _uiWatchable.MaxValueChanged -= MaxValueChanged;
        _uiWatchable.ValueChanged -= ValueChanged;
    }

    void ValueChanged(float valueChange, float newValue)
    {
        CheckProgress();
    }

    void MaxValueChanged(float newMaxValue)
    {
        CheckProgress();
    }

    void CheckProgress() 
    {
        if(_objectToUpdate.GetComponent<Renderer>().material != null)
        {
            _objectToUpdate.GetComponent<Renderer>().material.SetFloat(_propertyToUpdate, 
                                                                     _uiWatchable.GetProgress()); 
        }
    }
}
