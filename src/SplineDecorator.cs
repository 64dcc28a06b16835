/*
 * On Awake, places frequency copies of the items array along the spline at evenly spaced t values,
 * taking the items in turn. Each copy can be turned to face along the curve, and each is parented
 * under this object.
 */
using UnityEngine;

public class SplineDecorator : MonoBehaviour 
{
    public BezierSpline spline;
    public int frequency;
    public bool lookForward;
    public Transform[] items;

    private void Awake() 
    {
        if (frequency <= 0 || items == null || items.Length == 0) {
            return;
        }
        // On an open spline, frequency 2 with 3 items gives 6 copies at a step of 1/5, so t covers
        // 0 to 1 including both ends; a loop uses 1/6 so the last copy does not land on the start.
        float stepSize = frequency * items.Length;
        if (spline.Loop || stepSize == 1) {
            stepSize = 1f / stepSize;
        }
        else {
            stepSize = 1f / (stepSize - 1);
        }
        int itemNumber = 0;
        for (int p = 0; p < frequency; p++) {
            for (int i = 0; i < items.Length; i++) {
                Transform item = Instantiate(items[i]) as Transform;
                Vector3 position = spline.GetPoint(itemNumber * stepSize, true);
                // The new instance has no parent yet, so this local position is the world point,
                // and assigning the parent afterwards keeps that world position.
                item.transform.localPosition = position;
                if (lookForward) {
                    item.transform.LookAt(position + spline.GetDirection(itemNumber * stepSize));
                }
                item.transform.parent = transform;
                itemNumber++;
            }
        }        
    }
}
