// Stand-in for UnityStandardAssets.ImageEffects (colour lookup camera effect); not the package's code.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// Holds how strongly the camera blends between its pair of lookup textures, and which pair was
	/// last applied. No image is graded here.
	/// </summary>
	public class ColorCorrectionLookup : MonoBehaviour
	{
		public float intensity;
		public float intensityBias;

		/// <summary>
		/// Hashes of the names of the pair last applied; 0 while none is.
		/// </summary>
		public int _basedOnHash1;
		public int _basedOnHash2;

		/// <summary>
		/// With apply, the pair becomes the pair in use.
		/// </summary>
		public void Convert(Texture2D lut1, string path1, Texture2D lut2, string path2, bool apply)
		{
			path1 = path1 ?? string.Empty;
			path2 = path2 ?? string.Empty;

			if (apply)
			{
				_basedOnHash1 = path1.GetHashCode();
				_basedOnHash2 = path2.GetHashCode();
			}
		}

		/// <summary>
		/// No textures are converted here, so there is no cache to clear.
		/// </summary>
		public void ClearLutCache()
		{
		}
	}
}
