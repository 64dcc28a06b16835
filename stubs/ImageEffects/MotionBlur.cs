// Stand-in for UnityStandardAssets.ImageEffects (motion blur camera effect); not the package's code.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// Holds the blur amount set on it; no image is blurred here.
	/// </summary>
	public class MotionBlur : MonoBehaviour
	{
		public float blurAmount;
	}
}
