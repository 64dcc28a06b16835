/*
 * Activates _objects when a collider enters this trigger and deactivates them when one leaves,
 * unless _stayOnAfterLeaving is set. Colliders with an ancestor tagged with any of _exceptionTags
 * are skipped on both events, so they never change the objects.
 */
using UnityEngine;

public class ToggleOnTriggerEnterWithException : MonoBehaviour {

    public GameObject[] _objects;
    public string[] _exceptionTags;
    public bool _stayOnAfterLeaving;

    void OnTriggerEnter2D(Collider2D collider)
    {
        bool isValid = true;
        // The first matching tag marks the collider as excluded, and an empty tag list lets every
        // collider through.
        for (int i = 0; i < _exceptionTags.Length; i++)
        {
            if (CheckParentWithTag(collider.gameObject, _exceptionTags[i]))
            {
                isValid = false;
                break;
            }
        }

        if (isValid)
        {
            foreach (GameObject g in _objects)
            {
                if (g != null)
                {
                    g.SetActive(true);
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (!_stayOnAfterLeaving)
        {
            bool isValid = true;
            for (int i = 0; i < _exceptionTags.Length; i++)
            {
                if (CheckParentWithTag(collider.gameObject, _exceptionTags[i]))
                {
                    isValid = false;
                    break;
                }
            }

            if (isValid)
            {
                foreach (GameObject g in _objects)
                {
                    if (g != null)
                    {
                        g.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks from the object's parent up to the root, and the object's own tag is never checked, so
    /// a tagged object with no parent is not excluded.
    /// </summary>
    private bool CheckParentWithTag(GameObject childObject, string tag)
    {
        Transform t = childObject.transform;

        while (t.parent != null)
        {
            if (t.parent.tag == tag)
            {
                return true;
            }

            t = t.parent.transform;
        }

        return false;
    }
}
