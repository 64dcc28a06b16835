// Stand-in for UnityStandardAssets.ImageEffects (vignette camera effect); not the package's code.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// Holds the vignette's strength and colour set on it; no image is darkened here.
	/// </summary>
	public class VignetteAndChromaticAberration : MonoBehaviour
	{
		public float intensity;
		public Color vignetteColor;
	}
}
