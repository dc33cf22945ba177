// Stand-in for UNet (UnityEngine.Networking): the server side. It is active while this device hosts (started and
// stopped by Prototype.NetworkLobby.LobbyManager).
namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        public static bool active
        {
            get { return LocalNetwork.serverActive; }
        }
    }
}
