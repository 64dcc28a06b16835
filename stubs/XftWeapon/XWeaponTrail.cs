// Stand-in for the XftWeapon weapon trail effect; not the package's code.
using UnityEngine;

namespace XftWeapon
{
	/// <summary>
	/// Weapon trail component. The game's files only import its namespace and set nothing on it,
	/// so it holds nothing.
	/// </summary>
	public class XWeaponTrail : MonoBehaviour
	{
	}
}
