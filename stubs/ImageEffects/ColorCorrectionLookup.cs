// Stand-in for UnityStandardAssets.ImageEffects (colour lookup camera effect); not the package's code.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// Holds the pair of lookup textures the camera blends between, and how strongly. No image is
	/// graded here.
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

		public Texture2D _lut1;
		public Texture2D _lut2;

		private readonly Dictionary<string, Texture2D[]> _lutCache = new Dictionary<string, Texture2D[]>();

		/// <summary>
		/// Keeps the pair in the cache under both names; with apply, it also becomes the pair in use.
		/// </summary>
		public void Convert(Texture2D lut1, string path1, Texture2D lut2, string path2, bool apply)
		{
			path1 = path1 ?? string.Empty;
			path2 = path2 ?? string.Empty;
			string cacheKey = path1 + "|" + path2;
			Texture2D[] pair;
			if (!_lutCache.TryGetValue(cacheKey, out pair))
			{
				pair = new Texture2D[] { lut1, lut2 };
				_lutCache[cacheKey] = pair;
			}

			if (apply)
			{
				_lut1 = pair[0];
				_lut2 = pair[1];
				_basedOnHash1 = path1.GetHashCode();
				_basedOnHash2 = path2.GetHashCode();
			}
		}

		public void ClearLutCache()
		{
			_lutCache.Clear();
		}
	}
}
