// Stand-in for the Uplay store SDK (native entry points); not the SDK's code.
namespace Uplay
{
	public enum UPLAY_StartResult
	{
		UPLAY_RESULT_SUCCESS = 0,
		UPLAY_RESULT_FAILED = 1
	}

	/// <summary>
	/// The store's start-up and licence check. There is no store runtime here, so UPLAY_Start
	/// always fails.
	/// </summary>
	public static class NativeMethods
	{
		public static UPLAY_StartResult UPLAY_Start(uint aUplayId, uint aFlags)
		{
			return UPLAY_StartResult.UPLAY_RESULT_FAILED;
		}

		public static void UPLAY_Update()
		{
		}

		public static void UPLAY_Quit()
		{
		}
	}
}
