using UnityEngine;

public class PrintNormalizedLocalTransform : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Logs the normalized world position, not the local one, with four decimals.
        Debug.Log(((Vector2)transform.position.normalized).ToString("F4"));
    }
}
