// Stand-in for the UnityEngine engine (log); not the engine's code.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Assert (1) is absent from this stub's enum, while Unity's LogType also has Assert.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    // Prints to the console and feeds Application.logMessageReceived(Threaded).
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        /// <summary>
        /// The context is ignored here, while Unity uses it to link the Console entry to that
        /// object.
        /// </summary>
        public static void LogException(Exception exception, Object context)
        {
            string condition = exception.GetType().Name + ": " + exception.Message;
            Emit(LogType.Exception, condition, exception.StackTrace ?? "");
        }

        // Drawing in the scene view: nothing to draw here.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Emit(type, text, type == LogType.Log ? "" : Environment.StackTrace);
        }

        static void Emit(LogType type, string condition, string stackTrace)
        {
            if (type == LogType.Log) Console.WriteLine(condition);
            else if (type == LogType.Warning) Console.WriteLine("Warning: " + condition);
            else Console.Error.WriteLine(type + ": " + condition + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.RaiseLog(condition, stackTrace, type);
        }
    }
}
