using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Tells whether the device can reach the network it needs; a LAN game needs Wi-Fi, Facebook any network.
    /// </summary>
    public class InternetConnectionChecker
    {
        public static readonly InternetConnectionChecker Instance = new InternetConnectionChecker();

        public bool IsWifiConnectedForAndroid()
        {
            return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static bool IsDeviceConnectedToNetwork()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
