// Stand-in for UNet (UnityEngine.Networking): the component that gives a networked object its netId. In this one
// process an object counts as spawned from its Awake until it is destroyed, and then gets the next free netId
// (an object that never woke, such as a prefab asset, has none).
using System;

namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        // Not copied by Instantiate: a clone wakes and takes its own id.
        [NonSerialized] uint _netId;

        public NetworkInstanceId netId
        {
            get { return new NetworkInstanceId(_netId); }
        }

        /// <summary>The object is this device's own player.</summary>
        public bool isLocalPlayer
        {
            get { return LocalNetwork.clientActive && ReferenceEquals(LocalNetwork.localPlayer, this); }
        }

        /// <summary>The server runs on this device and the object is spawned on it.</summary>
        public bool isServer
        {
            get { return LocalNetwork.serverActive && spawned; }
        }

        internal bool spawned
        {
            get { return _netId != 0 && ReferenceEquals(LocalNetwork.Find(_netId), this); }
        }

        internal void EnsureSpawned()
        {
            if (!spawned) _netId = LocalNetwork.Spawn(this);
        }

        void Awake()
        {
            EnsureSpawned();
        }

        void OnDestroy()
        {
            LocalNetwork.Unspawn(_netId, this);
        }
    }
}
