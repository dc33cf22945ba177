// Stand-in for the Unity "Network Lobby" sample (namespace Prototype.NetworkLobby) that the game's LAN screens call,
// with the game's additions to it (StartHostRequested, StopHostRequest, startHostEvent). The sample's base classes
// (NetworkLobbyManager, NetworkManager) are folded in: no UNet NetworkManager type is defined, as the game has its
// own NetworkManager. Hosting starts the server in this process and connects this device's client to it; the
// discovery then broadcasts. One LobbyManager lives at a time and is kept across scene loads.
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Prototype.NetworkLobby
{
    public class LobbyManager : MonoBehaviour
    {
        public static LobbyManager s_Singleton;

        /// <summary>The LAN discovery; the scene sets it, else the one on this object.</summary>
        public LobbyDiscovery discovery;

        /// <summary>Raised once hosting has started.</summary>
        public event Action startHostEvent;

        static LobbyManager()
        {
            Engine.Resetting += () => s_Singleton = null;
        }

        void Awake()
        {
            if (s_Singleton != null && !ReferenceEquals(s_Singleton, this))
            {
                Debug.LogWarning("Multiple LobbyManagers: the duplicate is destroyed");
                Destroy(gameObject);
                return;
            }
            s_Singleton = this;
            DontDestroyOnLoad(gameObject);
            if (discovery == null) discovery = GetComponent<LobbyDiscovery>();
        }

        void OnDestroy()
        {
            if (ReferenceEquals(s_Singleton, this)) s_Singleton = null;
        }

        /// <summary>Hosts a LAN game: starts the server and the local client, broadcasts, then raises startHostEvent.</summary>
        public void StartHostRequested()
        {
            if (NetworkServer.active)
            {
                Debug.LogWarning("LobbyManager: already hosting");
                return;
            }
            LocalNetwork.StartHost();
            if (discovery != null)
            {
                discovery.StopBroadcastOrReceiving();
                discovery.StartAsServer();
            }
            startHostEvent?.Invoke();
        }

        /// <summary>Stops hosting: the server and the local client stop.</summary>
        public void StopHostRequest()
        {
            if (!NetworkServer.active)
            {
                Debug.LogWarning("LobbyManager: not hosting");
                return;
            }
            LocalNetwork.StopHost();
        }
    }
}
