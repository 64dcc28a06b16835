/*
 * Deactivates the listed objects when a collider enters this trigger and reactivates them when it
 * leaves. Nothing happens if the collider has an ancestor carrying one of the exception tags.
 */
using UnityEngine;

public class DisableOnTriggerEnterWithException : MonoBehaviour
{
    public GameObject[] _objects;
    public string[] _exceptionTags;
    public bool _stayOffAfterLeaving;

    void OnTriggerEnter2D(Collider2D collider)
    {
        bool triggerObjects = true;
        for (int i = 0; i < _exceptionTags.Length; i++)
        {
            if (CheckParentWithTag(collider.gameObject, _exceptionTags[i]))
            {
                triggerObjects = false;
                break;
            }
        }
        if (triggerObjects)
        {
            foreach(GameObject gameObject in _objects)
            {
                // Null entries, such as destroyed objects, are skipped.
                if (gameObject != null)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
    
    void OnTriggerExit2D(Collider2D collider)
    {
        if (!_stayOffAfterLeaving)
        {
            bool triggerObjects = true;
            // Uses the same exception check as on entry, so an excepted collider leaving undoes
            // nothing.
            for (int i = 0; i < _exceptionTags.Length; i++)
            {
                if (CheckParentWithTag(collider.gameObject, _exceptionTags[i]))
                {
                    triggerObjects = false;
                    break;
                }
            }
            if (triggerObjects)
            {
                foreach(GameObject gameObject in _objects)
                {
                    if (gameObject != null)
                    {
                        gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks from the collider's parent up to the root and returns true at the first ancestor with
    /// the tag. The collider's own object is never checked, so a root object always returns false.
    /// </summary>
    bool CheckParentWithTag(GameObject childObject, string tag)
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
