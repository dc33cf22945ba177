// Stand-in for UNet (UnityEngine.Networking): the client side. Only this device's own client exists; it is
// connected to this process's server while this device hosts.
namespace UnityEngine.Networking
{
    public static class NetworkClient
    {
        public static bool active
        {
            get { return LocalNetwork.clientActive; }
        }
    }
}
