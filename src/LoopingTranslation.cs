/*
 * Moves each listed object at its own velocity every frame and wraps it back into a box defined in
 * this transform's local space when it leaves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoopingTranslation : MonoBehaviour
{
    [Serializable]
    public class TranslatingObject
    {
        public GameObject translatingObject = null;
        public Vector3 movement;
    }

    public Bounds _translationBounds;
    public List<TranslatingObject> _movingObjects = new List<TranslatingObject>();

    void Start ()
    {
	}

    void Update()
    {
        Bounds transformedTranslationBounds = new Bounds(_translationBounds.center, _translationBounds.extents * 2);

        // Only the box center is transformed to world space; x and y extents follow the lossy
        // scale while z stays unscaled, and rotation is not applied.
        transformedTranslationBounds.center = transform.TransformPoint(_translationBounds.center);
        transformedTranslationBounds.extents = new Vector3(
            _translationBounds.extents.x * transform.lossyScale.x,
            _translationBounds.extents.y * transform.lossyScale.y,
            _translationBounds.extents.z);

        foreach (TranslatingObject movingObject in _movingObjects)
        {
            movingObject.translatingObject.transform.position += movingObject.movement * Time.deltaTime;

            if (!transformedTranslationBounds.Contains(movingObject.translatingObject.transform.position))
            {
                // An escaping object is moved back along each axis by the box size times that axis
                // of its unit direction, then clamped inside; in a box spanning x from -5 to 5, an
                // object moving +x reaching 5.2 lands at -4.8.
                Vector3 deltaPosition = movingObject.translatingObject.transform.position - Vector3.Scale(movingObject.movement.normalized, transformedTranslationBounds.extents * 2);
                movingObject.translatingObject.transform.position = transformedTranslationBounds.ClosestPoint(deltaPosition);
            }
        }
    }
}
