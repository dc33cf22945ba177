// Stand-in for UNet (UnityEngine.Networking): the base class of networked scripts. The game's WeaponManagerUnet holds
// the code Unity's weaver generated: on the host a [Command] call runs the method at once (CallCmd* checks
// isServer and calls it: one process, so a call simply runs the method); otherwise the command is written into a
// NetworkWriter and SendCommandInternal hands it to this process's server. CallEvent* writes a [SyncEvent] and
// SendEventInternal hands it to this process's client. Either message is read back, byte for byte, after the next
// Update and run through the delegate the script registered for its hash on the object with that netId.
// isServer: the server runs here and the object is spawned. isLocalPlayer: the object is this device's own player
// (the lobby's spawn for this device). OnSerialize/OnDeserialize copy state to another peer's
// copy of an object; in one process there is no other copy, so nothing calls them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        const short CommandMessage = 5;
        const short SyncEventMessage = 7;

        protected delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        class Handler
        {
            public Type invokeClass;
            public CmdDelegate call;
            public string kind;
        }

        static readonly Dictionary<int, Handler> _commands = new Dictionary<int, Handler>();
        static readonly Dictionary<int, Handler> _events = new Dictionary<int, Handler>();

        public bool isServer
        {
            get
            {
                NetworkIdentity identity = GetComponent<NetworkIdentity>();
                return identity != null && identity.isServer;
            }
        }

        public bool isLocalPlayer
        {
            get
            {
                NetworkIdentity identity = GetComponent<NetworkIdentity>();
                return identity != null && identity.isLocalPlayer;
            }
        }

        /// <summary>Called on each NetworkBehaviour of the object that becomes this device's player.</summary>
        public virtual void OnStartLocalPlayer()
        {
            // The base class keeps nothing for the local player; a script overrides this to take note.
        }

        /// <summary>The channel from [NetworkSettings(channel = n)] on the class, 0 without it.</summary>
        public virtual int GetNetworkChannel()
        {
            NetworkSettingsAttribute settings = GetType().GetCustomAttribute<NetworkSettingsAttribute>(true);
            return settings == null ? 0 : settings.channel;
        }

        /// <summary>Writes this script's state for another peer; the base class has none, so writes nothing.</summary>
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        /// <summary>Reads what OnSerialize wrote; the base class has no state, so reads nothing.</summary>
        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
            // Nothing was written by the base OnSerialize, so there is nothing to read.
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            _commands[cmdHash] = new Handler { invokeClass = invokeClass, call = func, kind = "command" };
        }

        protected static void RegisterEventDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            _events[cmdHash] = new Handler { invokeClass = invokeClass, call = func, kind = "event" };
        }

        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!isLocalPlayer)
            {
                Debug.LogWarning("Trying to send command for object without authority: " + cmdName);
                return;
            }
            if (!LocalNetwork.clientActive)
            {
                Debug.LogError("Send command attempted with no client running: " + cmdName);
                return;
            }
            writer.FinishMessage();
            LocalNetwork.Send(true, writer.ToArray());
        }

        protected void SendEventInternal(NetworkWriter writer, int channelId, string eventName)
        {
            if (!LocalNetwork.serverActive)
            {
                Debug.LogWarning("SendEvent no server? " + eventName);
                return;
            }
            writer.FinishMessage();
            LocalNetwork.Send(false, writer.ToArray());
        }

        /// <summary>
        /// What another device's client sends for its player's object: the command of that name with its arguments, under
        /// the weaver's hash "kCmd" + name, handed to this process's server.
        /// </summary>
        internal static void SendRemoteCommand(NetworkIdentity identity, string command, object[] args)
        {
            SendRemote(identity, "kCmd", CommandMessage, command, args, true);
        }

        /// <summary>
        /// What another device's server raises on this client: the [SyncEvent] of that name under the weaver's hash
        /// "kEvent" + name, its arguments packed, for the object with that identity.
        /// </summary>
        internal static void SendRemoteEvent(NetworkIdentity identity, string eventName, int[] args)
        {
            SendRemote(identity, "kEvent", SyncEventMessage, eventName, Array.ConvertAll(args, a => (object)a), false);
        }

        /// <summary>
        /// Writes the message the weaver's code would for that name's hash on the object, and queues it: a Vector3 argument
        /// as its three floats, a whole number packed.
        /// </summary>
        static void SendRemote(NetworkIdentity identity, string hashPrefix, short type, string name, object[] args, bool toServer)
        {
            foreach (NetworkBehaviour behaviour in identity.GetComponents<NetworkBehaviour>())
            {
                FieldInfo hash = behaviour.GetType().GetField(hashPrefix + name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (hash == null) continue;
                NetworkWriter writer = new NetworkWriter();
                writer.Write((short)0);
                writer.Write(type);
                writer.WritePackedUInt32((uint)(int)hash.GetValue(null));
                writer.Write(identity.netId);
                foreach (object arg in args)
                {
                    if (arg is Vector3 vector) writer.Write(vector);
                    else writer.WritePackedUInt32(unchecked((uint)Convert.ToInt32(arg)));
                }
                writer.FinishMessage();
                LocalNetwork.Send(toServer, writer.ToArray());
                return;
            }
            Debug.LogError("UNet: no " + (toServer ? "command " : "event ") + name + " on " + identity.name);
        }

        /// <summary>Reads a command or event message and runs its registered delegate on the target object.</summary>
        internal static void HandleMessage(byte[] message)
        {
            NetworkReader reader = new NetworkReader(message);
            reader.ReadInt16();
            short type = reader.ReadInt16();
            Dictionary<int, Handler> table = type == CommandMessage ? _commands : type == SyncEventMessage ? _events : null;
            if (table == null)
            {
                Debug.LogError("UNet: unknown message type " + type);
                return;
            }
            int hash = (int)reader.ReadPackedUInt32();
            NetworkInstanceId netId = reader.ReadNetworkId();
            if (!table.TryGetValue(hash, out Handler handler))
            {
                Debug.LogError("UNet: no " + (type == CommandMessage ? "command" : "event") + " registered for hash " + hash);
                return;
            }
            NetworkIdentity identity = LocalNetwork.Find(netId.value);
            if (identity == null)
            {
                Debug.LogWarning("UNet: did not find the target of a " + handler.kind + " for netId " + netId);
                return;
            }
            foreach (NetworkBehaviour behaviour in identity.GetComponents<NetworkBehaviour>())
            {
                if (!handler.invokeClass.IsInstanceOfType(behaviour)) continue;
                handler.call(behaviour, reader);
                return;
            }
            Debug.LogWarning("UNet: no " + handler.invokeClass.Name + " on " + identity.name + " for a " + handler.kind);
        }
    }
}
