// Stand-in for UNet (UnityEngine.Networking): the server side. It is active while this device hosts (started and
// stopped by Prototype.NetworkLobby.LobbyManager). SpawnLocalPlayer is the one entry point for the host program or
// a test: it does what the lobby does when a match starts, and makes an object this device's own player.
namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        public static bool active
        {
            get { return LocalNetwork.serverActive; }
        }

        /// <summary>
        /// Makes the player object (it needs a NetworkIdentity) this device's player while hosting: its scripts then
        /// see isLocalPlayer, and each NetworkBehaviour on it gets OnStartLocalPlayer. A previous local player stops
        /// being one. Returns false, with an error logged, when not hosting or without a NetworkIdentity.
        /// </summary>
        public static bool SpawnLocalPlayer(GameObject player)
        {
            if (!LocalNetwork.serverActive || !LocalNetwork.clientActive)
            {
                Debug.LogError("SpawnLocalPlayer: this device is not hosting");
                return false;
            }
            NetworkIdentity identity = player == null ? null : player.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("SpawnLocalPlayer: the player has no NetworkIdentity");
                return false;
            }
            identity.EnsureSpawned();
            LocalNetwork.localPlayer = identity;
            foreach (NetworkBehaviour behaviour in player.GetComponents<NetworkBehaviour>()) behaviour.OnStartLocalPlayer();
            return true;
        }
    }
}
