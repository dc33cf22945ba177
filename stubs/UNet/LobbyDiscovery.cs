// Stand-in for the Unity "Network Lobby" sample (namespace Prototype.NetworkLobby): the NetworkDiscovery the game's
// LobbyManager holds, with the two calls the game added (StopBroadcastOrReceiving, StartReceivingBroadcast). In the
// game a received broadcast goes on to LANJoinGamePanel.OnServerDetected, which a stand-in cannot name: the scene
// (the host's builder) wires that method to serverDetected.
using System;
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    public class LobbyDiscovery : NetworkDiscovery
    {
        /// <summary>A LAN host was heard: its address and its broadcast data.</summary>
        public event Action<string, string> serverDetected;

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

        public override void OnReceivedBroadcast(string fromAddress, string data)
        {
            base.OnReceivedBroadcast(fromAddress, data);
            serverDetected?.Invoke(fromAddress, data);
        }
    }
}
