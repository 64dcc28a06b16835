/*
 * Pulses the alpha of this renderer's own material instance between 0 and 1 along a sine wave. The
 * random starting phase keeps several pulsers out of step, and the instance is destroyed along
 * with the component.
 */
using UnityEngine;

public class FX_PulseAlpha : MonoBehaviour
{
    public float lowAlpha;
    public float highAlpha;
    public float pulseSpeed;

    private int initialSinOffset;
    private Material mat;

	void Start () 
	{
        mat = GetComponent<Renderer>().material;
        initialSinOffset = Random.Range(0, 360);
	}
	
	void Update () 
	{
        mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, 0.5f + Mathf.Sin(initialSinOffset * Mathf.Deg2Rad + Time.time * pulseSpeed) * 0.5f);
	}

    void OnDestroy()
    {
        Destroy(mat);
    }
}
