// Stand-in for the Oddish store SDK (start-up); not the SDK's code.
using Netease.Oddish.Ingame.Internal;

namespace Netease.Oddish.Ingame.Internal
{
	public delegate void InitResultHandler(int initResult);
}

namespace Netease.Oddish.Ingame.Sdk
{
	/// <summary>
	/// The store's start-up and licence check. There is no store runtime here, so it never
	/// initializes: Init answers its callback at once with a failure and HasInit stays false.
	/// </summary>
	public static class OddishSdk
	{
		public const int InitFailed = -1;

		public static bool HasInit
		{
			get { return false; }
		}

		public static void Init(string appId, InitResultHandler onInitResult)
		{
			if (onInitResult != null)
			{
				onInitResult(InitFailed);
			}
		}

		public static void Update()
		{
		}

		public static void Dispose()
		{
		}
	}
}
