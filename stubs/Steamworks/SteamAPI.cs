// Stand-in for the Steamworks store SDK (start-up and client); not the SDK's code.
using System.Text;

namespace Steamworks
{
	public struct AppId_t
	{
		public AppId_t(uint value)
		{
		}
	}

	public delegate void SteamAPIWarningMessageHook_t(int nSeverity, StringBuilder pchDebugText);

	/// <summary>
	/// The store's start-up and licence check. There is no store client here, so the check always
	/// refuses: RestartAppIfNecessary asks to be restarted through the store and Init fails.
	/// </summary>
	public static class SteamAPI
	{
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
		{
			return true;
		}

		public static bool Init()
		{
			return false;
		}

		public static void Shutdown()
		{
		}

		/// <summary>
		/// No store client, so no callbacks ever arrive.
		/// </summary>
		public static void RunCallbacks()
		{
		}
	}

	public static class SteamClient
	{
		/// <summary>
		/// No store client sends the hook warnings here.
		/// </summary>
		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
		{
		}
	}

	/// <summary>
	/// Binding sanity check. The stand-in's managed structs have no native side to disagree with,
	/// so it reports agreement; it grants nothing (the licence check is SteamAPI's).
	/// </summary>
	public static class Packsize
	{
		public static bool Test()
		{
			return true;
		}
	}

	/// <summary>
	/// Binary version check. No store binaries ship with the stand-in, so none can be the wrong
	/// version; it grants nothing (the licence check is SteamAPI's).
	/// </summary>
	public static class DllCheck
	{
		public static bool Test()
		{
			return true;
		}
	}
}
