// Stand-in for the Steamworks store SDK (user stats and achievements); not the SDK's code.
using System.Collections.Generic;

namespace Steamworks
{
	/// <summary>
	/// Holds the achievements set on it, by name.
	/// </summary>
	public static class SteamUserStats
	{
		private static readonly Dictionary<string, bool> s_achievements = new Dictionary<string, bool>();

		public static bool RequestCurrentStats()
		{
			return true;
		}

		/// <summary>
		/// False for an achievement never set or cleared; otherwise true, with its state in pbAchieved.
		/// </summary>
		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = false;
			if (pchName == null)
			{
				return false;
			}
			return s_achievements.TryGetValue(pchName, out pbAchieved);
		}

		public static bool SetAchievement(string pchName)
		{
			if (pchName == null)
			{
				return false;
			}
			s_achievements[pchName] = true;
			return true;
		}

		public static bool ClearAchievement(string pchName)
		{
			if (pchName == null)
			{
				return false;
			}
			s_achievements[pchName] = false;
			return true;
		}

		/// <summary>
		/// The values are only held here; there is no store to send them to.
		/// </summary>
		public static bool StoreStats()
		{
			return true;
		}

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			if (bAchievementsToo)
			{
				s_achievements.Clear();
			}
			return true;
		}
	}
}
