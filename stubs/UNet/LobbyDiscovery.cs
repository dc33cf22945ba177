// Stand-in for the Unity "Network Lobby" sample (namespace Prototype.NetworkLobby): the NetworkDiscovery the game's
// LobbyManager holds, with the two calls the game added (StopBroadcastOrReceiving, StartReceivingBroadcast).
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    public class LobbyDiscovery : NetworkDiscovery
    {
        /// <summary>Stops broadcasting or receiving, whichever runs; nothing when neither does.</summary>
        public void StopBroadcastOrReceiving()
        {
            if (isServer || isClient) StopBroadcast();
        }

        /// <summary>Starts listening for LAN hosts' broadcasts.</summary>
        public void StartReceivingBroadcast()
        {
            StartAsClient();
        }
    }
}
