// Stand-in for Firebase Analytics: there is no analytics service here, so each event is printed.
using System;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Console.WriteLine("analytics: " + name);
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            Console.WriteLine("analytics: " + name + " " + parameterName + "=" + parameterValue);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Console.WriteLine("analytics: " + name + " " + parameterName + "=" + parameterValue);
        }
    }
}
