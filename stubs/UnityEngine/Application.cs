// Engine stand-in for UnityEngine.Application and Screen: the data folder the host gives, and plain device values.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = "data";
        public static bool isEditor { get { return false; } }

        /// <summary>The build's version, as a player's settings would give it.</summary>
        public static string version { get { return "1.0"; } }

        /// <summary>This machine reaches its network over a local area network, as a phone on Wi-Fi.</summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 320f;
        public static int sleepTimeout { get; set; }
    }
}
