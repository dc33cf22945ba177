// Stand-in for the Unity "Network Lobby" sample (namespace Prototype.NetworkLobby) that the game's LAN screens call,
// with the game's additions to it (StartHostRequested, StopHostRequest, startHostEvent). The sample's base classes
// (NetworkLobbyManager, NetworkManager) and its lobby players are folded in: no UNet NetworkManager type is defined,
// as the game has its own NetworkManager. Hosting starts the server in this process and connects this device's client
// to it; the discovery then broadcasts the game's data with the lobby's player count (kept up as devices join), and
// this device is the lobby's first player, listed under playerListContentTransform. When every lobby player is ready (this device through SendReadyToBeginMessage), the
// server counts down prematchCountdown seconds, loads playScene and spawns a gamePlayerPrefab for each lobby player,
// this device's own as its local player. Another device is only what the host or a test injects (RemotePlayerJoins):
// it joins ready, joins the match at once if it runs, and sends its player's commands (RemotePlayerSends). This device
// may instead join another device's game as its client (JoinHost): the lobby then lists that host's player, ready, and
// that host's server events reach this client (RemoteHostSends). Stopping the host, leaving as a client
// (StopClientClbk), or the other device's host going away (RemoteHostStops), ends the game for this device's client
// (clientDisconnected, which the scene points at the game's handler) and goes back to lobbyScene. One LobbyManager
// lives at a time and is kept across scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Prototype.NetworkLobby
{
    public class LobbyManager : MonoBehaviour
    {
        class LobbyPlayer
        {
            public string name;
            public bool ready, local;
            public GameObject row, gamePlayer;
        }

        public static LobbyManager s_Singleton;

        /// <summary>The LAN discovery; the scene sets it, else the one on this object.</summary>
        public LobbyDiscovery discovery;

        public string lobbyScene;
        public string playScene;
        public GameObject gamePlayerPrefab;
        public float prematchCountdown = 5f;
        public RectTransform playerListContentTransform;

        /// <summary>This device's client lost its game (the host stopped).</summary>
        public Action clientDisconnected;

        /// <summary>What the discovery broadcasts for the number of players in the lobby; the scene points it at the game's data.</summary>
        public Func<int, string> broadcastData;

        /// <summary>Raised once hosting has started.</summary>
        public event Action startHostEvent;

        readonly List<LobbyPlayer> _players = new List<LobbyPlayer>();
        bool _inMatch;
        IEnumerator _countdown;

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
            AddPlayer("Player " + (_players.Count + 1), false, true);
            Broadcast();
            startHostEvent?.Invoke();
        }

        void Broadcast()
        {
            if (broadcastData != null && discovery != null) discovery.broadcastData = broadcastData(_players.Count);
        }

        /// <summary>This device's lobby player is ready to begin.</summary>
        public void SendReadyToBeginMessage()
        {
            LobbyPlayer local = _players.Find(p => p.local);
            if (local == null) return;
            local.ready = true;
            CheckReadyToBegin();
        }

        /// <summary>Another device on the LAN joins this host's game, ready; in a running match its player is spawned at once.</summary>
        public void RemotePlayerJoins(string playerName)
        {
            if (!NetworkServer.active)
            {
                Debug.LogWarning("LobbyManager: not hosting, nobody can join");
                return;
            }
            LobbyPlayer player = AddPlayer(playerName, true, false);
            Broadcast();
            if (_inMatch) Spawn(player);
            else CheckReadyToBegin();
        }

        /// <summary>Another device's player sends a command of its object (e.g. "CmdSendWeaponFire"), as that device's client would.</summary>
        public void RemotePlayerSends(string playerName, string command, params object[] args)
        {
            LobbyPlayer player = _players.Find(p => !p.local && p.name == playerName && p.gamePlayer != null);
            if (player == null)
            {
                Debug.LogWarning("LobbyManager: no player " + playerName + " from another device in the match");
                return;
            }
            NetworkBehaviour.SendRemoteCommand(player.gamePlayer.GetComponent<NetworkIdentity>(), command, args);
        }

        /// <summary>Joins the LAN game the host at that address runs, as its client: the lobby lists the host's player, ready, and this device's.</summary>
        public void JoinHost(string address)
        {
            if (NetworkServer.active || NetworkClient.active)
            {
                Debug.LogWarning("LobbyManager: already in a LAN game");
                return;
            }
            LocalNetwork.StartClient();
            discovery?.StopBroadcastOrReceiving();
            AddPlayer(address, true, false);
            AddPlayer("Player " + (_players.Count + 1), false, true);
        }

        /// <summary>The other device whose game this device joined raises a [SyncEvent] of that object (e.g. "EventStartGame"), as its server would.</summary>
        public void RemoteHostSends(NetworkIdentity target, string eventName, params int[] args)
        {
            if (NetworkServer.active || !NetworkClient.active)
            {
                Debug.LogWarning("LobbyManager: not a client of another device");
                return;
            }
            NetworkBehaviour.SendRemoteEvent(target, eventName, args);
        }

        /// <summary>The other device whose game this device joined stops hosting: the game ends for this device.</summary>
        public void RemoteHostStops()
        {
            if (NetworkServer.active || !NetworkClient.active)
            {
                Debug.LogWarning("LobbyManager: not a client of another device");
                return;
            }
            EndGame();
        }

        /// <summary>The sample's leave for a client: this device leaves the other device's game, which ends for it.</summary>
        public void StopClientClbk()
        {
            if (NetworkServer.active || !NetworkClient.active)
            {
                Debug.LogWarning("LobbyManager: not a client of another device");
                return;
            }
            EndGame();
        }

        /// <summary>Stops hosting: the server and the local client stop, the game ends for this device and the lobby scene comes back.</summary>
        public void StopHostRequest()
        {
            if (!NetworkServer.active)
            {
                Debug.LogWarning("LobbyManager: not hosting");
                return;
            }
            EndGame();
        }

        void EndGame()
        {
            LocalNetwork.StopHost();
            if (_countdown != null) StopCoroutine(_countdown);
            _countdown = null;
            foreach (LobbyPlayer player in _players)
            {
                if (player.row != null) Destroy(player.row);
                if (player.gamePlayer != null) Destroy(player.gamePlayer);
            }
            _players.Clear();
            _inMatch = false;
            clientDisconnected?.Invoke();
            if (SceneManager.GetActiveScene().name != lobbyScene) SceneManager.LoadScene(lobbyScene);
        }

        LobbyPlayer AddPlayer(string playerName, bool ready, bool local)
        {
            LobbyPlayer player = new LobbyPlayer { name = playerName, ready = ready, local = local };
            if (playerListContentTransform != null)
            {
                player.row = new GameObject(playerName);
                player.row.transform.SetParent(playerListContentTransform, false);
                player.row.AddComponent<Text>().text = playerName;
            }
            _players.Add(player);
            return player;
        }

        void CheckReadyToBegin()
        {
            if (_countdown != null || !_players.TrueForAll(p => p.ready)) return;
            _countdown = Countdown();
            StartCoroutine(_countdown);
        }

        IEnumerator Countdown()
        {
            yield return new WaitForSeconds(prematchCountdown);
            _countdown = null;
            SceneManager.sceneLoaded += OnPlaySceneLoaded;
            SceneManager.LoadScene(playScene);
        }

        void OnPlaySceneLoaded(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= OnPlaySceneLoaded;
            _inMatch = true;
            foreach (LobbyPlayer player in _players) Spawn(player);
        }

        /// <summary>The server's game player for that lobby player, named after it; this device's own becomes its local player.</summary>
        void Spawn(LobbyPlayer player)
        {
            player.gamePlayer = Instantiate(gamePlayerPrefab);
            player.gamePlayer.name = player.name;
            if (!player.local) return;
            LocalNetwork.localPlayer = player.gamePlayer.GetComponent<NetworkIdentity>();
            foreach (NetworkBehaviour behaviour in player.gamePlayer.GetComponents<NetworkBehaviour>()) behaviour.OnStartLocalPlayer();
        }
    }
}
