// Stand-in for the Steamworks store SDK (apps); not the SDK's code.
namespace Steamworks
{
	public static class SteamApps
	{
		/// <summary>
		/// No store reports a build here, so the build id is 0.
		/// </summary>
		public static int GetAppBuildId()
		{
			return 0;
		}
	}
}
