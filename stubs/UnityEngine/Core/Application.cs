// Stand-in for the UnityEngine engine (application); not the engine's code.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish, ChineseSimplified, ChineseTraditional }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        // Folders on disk, set by the start program or a test with SetPaths.
        public static string dataPath { get; private set; }
        public static string persistentDataPath { get; private set; }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        static Application()
        {
            string root = Path.Combine(AppContext.BaseDirectory, "GameData");
            SetPaths(Path.Combine(root, "Data"), Path.Combine(root, "Persistent"));
        }

        // The game's data folder (StreamingAssets/ and Resources/ inside) and the folder saves and
        // prefs go to. Both are created if missing. The physics layer matrix is read from the data
        // folder, as the engine applies its settings.
        public static void SetPaths(string dataPath, string persistentDataPath)
        {
            Application.dataPath = Path.GetFullPath(dataPath);
            Application.persistentDataPath = Path.GetFullPath(persistentDataPath);
            Directory.CreateDirectory(Application.dataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            PlayerPrefs.Reload();
            Physics2D.LoadLayerCollisionMatrix(Application.dataPath);
        }

        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        // The player's system language; settable by the start program or a test.
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        // The last address OpenURL was asked to open (nothing is opened here).
        public static string LastOpenedUrl { get; private set; }

        // Ends the loop at the end of the current frame (EngineLoop.QuitRequested).
        public static void Quit() { EngineLoop.QuitRequested = true; }
        public static void OpenURL(string url) { LastOpenedUrl = url; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            try
            {
                logMessageReceived?.Invoke(condition, stackTrace, type);
                logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                // A failing log handler must not log again through itself.
                Console.Error.WriteLine("Log handler failed: " + e.Message);
            }
        }

        internal static void ResetState()
        {
            logMessageReceived = null;
            logMessageReceivedThreaded = null;
            LastOpenedUrl = null;
            targetFrameRate = -1;
        }
    }
}
