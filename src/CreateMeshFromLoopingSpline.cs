/*
 * Holds inspector settings for building a mesh along a looping spline, with CreateMesh as its
 * entry point and two hidden fields for an asset path and an instance ID.
 */
using UnityEngine;

public class CreateMeshFromLoopingSpline : MonoBehaviour 
{
	public int _nbLines = 100;
	public float _meshWidth = 1;

	public float _nbUVLoop = 20;
	
	public int _curveSmoothingValue = 5;
	public float _curveSmoothingRadius = 1f;

	public bool _centerMesh;
	
    [HideInInspector]
	public string _assetDatapath = "";
    int _objectID;
    [HideInInspector]
    public int _creatingObjectInstanceID;

	public void CreateMesh () 
    {
	    
	}
}
