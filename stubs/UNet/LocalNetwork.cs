// Stand-in for UNet (UnityEngine.Networking): the one in-process "network" the other UNet stand-ins share. Hosting
// starts a server here and connects this device's own client to it; there is no socket and no other device. A
// message goes into a queue and is handled after the next Update (Engine.AfterUpdate), as UNet's host handled its
// local client's messages on a later tick. Engine.Resetting stops the server and client and forgets spawned objects and
// queued messages; the command and event tables that scripts register from static constructors are kept, because
// a static constructor runs once a process.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    internal static class LocalNetwork
    {
        internal static bool serverActive, clientActive;
        internal static NetworkIdentity localPlayer;

        static uint _nextNetId = 1;
        static readonly Dictionary<uint, NetworkIdentity> _spawned = new Dictionary<uint, NetworkIdentity>();
        static List<KeyValuePair<bool, byte[]>> _messages = new List<KeyValuePair<bool, byte[]>>();

        static LocalNetwork()
        {
            Engine.AfterUpdate += Deliver;
            Engine.Resetting += Clear;
        }

        static void Clear()
        {
            serverActive = false;
            clientActive = false;
            localPlayer = null;
            _nextNetId = 1;
            _spawned.Clear();
            _messages = new List<KeyValuePair<bool, byte[]>>();
        }

        internal static void StartHost()
        {
            serverActive = true;
            clientActive = true;
        }

        internal static void StartClient()
        {
            clientActive = true;
        }

        internal static void StopHost()
        {
            serverActive = false;
            clientActive = false;
            localPlayer = null;
            _messages = new List<KeyValuePair<bool, byte[]>>();
        }

        internal static uint Spawn(NetworkIdentity identity)
        {
            uint id = _nextNetId++;
            _spawned[id] = identity;
            return id;
        }

        internal static void Unspawn(uint id, NetworkIdentity identity)
        {
            if (_spawned.TryGetValue(id, out NetworkIdentity found) && ReferenceEquals(found, identity)) _spawned.Remove(id);
            if (ReferenceEquals(localPlayer, identity)) localPlayer = null;
        }

        internal static NetworkIdentity Find(uint id)
        {
            _spawned.TryGetValue(id, out NetworkIdentity found);
            // Unity's null test: an object destroyed without OnDestroy (by Engine.Reset) is not found.
            return found != null ? found : null;
        }

        /// <summary>Queues a finished message for the server (a command) or for the clients (an event).</summary>
        internal static void Send(bool toServer, byte[] message)
        {
            _messages.Add(new KeyValuePair<bool, byte[]>(toServer, message));
        }

        static void Deliver()
        {
            if (_messages.Count == 0) return;
            List<KeyValuePair<bool, byte[]>> due = _messages;
            _messages = new List<KeyValuePair<bool, byte[]>>();
            foreach (KeyValuePair<bool, byte[]> message in due)
            {
                // A command needs this process's server, an event this process's client; otherwise the
                // receiver would be on another device, and there is none.
                if (message.Key ? !serverActive : !clientActive) continue;
                try { NetworkBehaviour.HandleMessage(message.Value); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
