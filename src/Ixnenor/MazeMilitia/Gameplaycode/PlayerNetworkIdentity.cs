using UnityEngine;
using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// What a player part with no networked participant asks its object: on a LAN every player
    /// object carries UNet's identity, which knows whether it is this device's own player and whether
    /// this device is the server; offline there is none, and the player is this device's own.
    /// </summary>
    public static class PlayerNetworkIdentity
    {
        public static bool IsLocalPlayer(object part)
        {
            NetworkIdentity identity = ((Component)part).GetComponent<NetworkIdentity>();
            return identity == null || identity.isLocalPlayer;
        }

        public static bool IsServer(object part)
        {
            NetworkIdentity identity = ((Component)part).GetComponent<NetworkIdentity>();
            return identity == null || identity.isServer;
        }
    }
}
