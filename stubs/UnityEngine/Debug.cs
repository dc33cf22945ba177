// Engine stand-in for UnityEngine.Debug: messages go to standard error, so the host's answers on standard output stay clean.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Errors and exceptions logged since the last Reset; tests read it.</summary>
        public static int errorCount;

        public static void Log(object message) { Console.Error.WriteLine("[log] " + message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("[warning] " + message); }
        public static void LogError(object message) { errorCount++; Console.Error.WriteLine("[error] " + message); }
        public static void LogException(Exception e) { errorCount++; Console.Error.WriteLine("[exception] " + e); }
    }
}
