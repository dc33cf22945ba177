// Stand-in for the Unity "Network Lobby" sample (namespace Prototype.NetworkLobby): the NetworkDiscovery the game's
// LobbyManager holds, with the two calls the game added (StopBroadcastOrReceiving, StartReceivingBroadcast); a host heard
// is handed to serverDetected, which the scene points at the game's join panel.
using System;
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

        /// <summary>A LAN host was heard: its address and its broadcast data.</summary>
        public Action<string, string> serverDetected;

        public override void OnReceivedBroadcast(string fromAddress, string data)
        {
            serverDetected?.Invoke(fromAddress, data);
        }

        /// <summary>Starts listening for LAN hosts' broadcasts.</summary>
        public void StartReceivingBroadcast()
        {
            StartAsClient();
        }
    }
}
