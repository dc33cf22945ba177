/*
 * Relays a player's weapon actions across a UNET session so that the other copies of that player
 * react: weapon switches, firing, reloads, grenade throws with or without an origin and direction,
 * remoter fire, ammo counts and pickup notices. The local player's instance calls a Send method,
 * which hands off to a CallCmd method. On a host that runs the Cmd directly; otherwise it
 * serializes the command id, network id and arguments for the server. On the server each Cmd calls
 * an On callback that broadcasts a sync event, and clients decode it in the registered
 * InvokeSyncEvent handlers. Awake hooks this object's own listeners to every event; they drop the
 * local player's echo and pass everything else to the Mediator.
 */
using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    [NetworkSettings(channel = 4)]
    public partial class WeaponManagerUnet : NetworkBehaviour, IWeaponManagerParticipant, IPlayerParticipant
    {
        /// <summary>
        /// Cached copy of isLocalPlayer, assigned only in OnStartLocalPlayer, so it keeps the bool
        /// default of false on every instance that is not the owning client's player object.
        /// IsLocalPlayer returns it, and it both gates the Send methods and filters echoes in the
        /// listener methods.
        /// </summary>
        private bool _isLocalPlayer;
        /// <summary>
        /// Receives every remote weapon action from the listener methods below. None of them test
        /// it for null, so it must be assigned before the first sync event reaches a non-local
        /// instance, or that call throws NullReferenceException.
        /// </summary>
        public WeaponManagerMediator Mediator { get; set; }

        public bool IsAI { get; set; }
        
        #region Delegate Definations
        /// <summary>
        /// These parameter lists fix the argument order that CallEvent methods write and
        /// InvokeSyncEvent methods read back; the matching Cmd, CallCmd and InvokeCmd methods use
        /// the same order.
        /// </summary>
        public delegate void WeaponChanged(byte weaponId, byte upgradeLevel);
        public delegate void WeaponControlEvent();
        /// <summary>
        /// The ammo counts are ints but travel as packed uint values; the casts round-trip them, as
        /// traced at CallCmdUpdateAmmoCount.
        /// </summary>
        public delegate void WeaponAmmoCountUpdate(byte weaponId, int currentAmmo, int totalAmmo);
        /// <summary>
        /// The single int is passed through every pickup method unchanged, whatever name each of
        /// them gives it.
        /// </summary>
        public delegate void YouPickedUpWeaponof(int weaponId);
        #endregion

        #region SyncEvents
        /// <summary>
        /// Each event below has a CallEvent method that sends it from the server and an
        /// InvokeSyncEvent handler that raises it on a client from an incoming message; Awake
        /// subscribes exactly one listener to each.
        /// </summary>
        [SyncEvent]
        public event WeaponChanged EventWeaponChanged;
        [SyncEvent]
        public event WeaponControlEvent EventWeaponFire;
        [SyncEvent]
        public event WeaponControlEvent EventWeaponReload;
        [SyncEvent]
        public event WeaponControlEvent EventThrowGrenade;
        /// <summary>
        /// This event uses the ThrowGrenade delegate, which takes two Vector3 values, since
        /// OnThrowGrenade(Vector3, Vector3) is subscribed to it and the invoke handler calls it
        /// with two vectors.
        /// </summary>
        [SyncEvent]
        public event ThrowGrenade EventThrowGrenadeParam;
        [SyncEvent]
        public event WeaponControlEvent EventRemoterFire;
        [SyncEvent]
        public event WeaponAmmoCountUpdate EventUpdateAmmoCount;
        [SyncEvent]
        public event YouPickedUpWeaponof EventYourWeaponPickedUp;
        #endregion

        #region SyncEvent Callbacks
        /// <summary>
        /// Runs on the server, reached from CmdSendWeaponChanged. The null test skips the broadcast
        /// when this instance has no handler; Awake subscribes one and OnDestroy removes it, so the
        /// event is non-null between those two calls and null after destruction.
        /// </summary>
        public void OnWeaponChanged(byte weaponId, byte upgradeLevel)
        {
            if (EventWeaponChanged != null)
            {
                CallEventWeaponChanged(weaponId, upgradeLevel);
            }
        }

        /// <summary>
        /// Same pattern as OnWeaponChanged, for an event that carries no data.
        /// </summary>
        public void OnEventWeaponFire()
        {
            if (EventWeaponFire != null)
            {
                CallEventWeaponFire();
            }
        }

        public void OnEventWeaponReload()
        {
            if (EventWeaponReload != null)
            {
                CallEventWeaponReload();
            }
        }

        public void OnEventThrowGrenade()
        {
            if (EventThrowGrenade != null)
            {
                CallEventThrowGrenade();
            }
        }

        /// <summary>
        /// Forwards origin before lookDirection; CallEventThrowGrenadeParam writes them in that
        /// order and the client reads them back in the same order.
        /// </summary>
        public void OnEventThrowGrenadeParam(UnityEngine.Vector3 origin, UnityEngine.Vector3 lookDirection)
        {
            if (EventThrowGrenadeParam != null)
            {
                CallEventThrowGrenadeParam(origin, lookDirection);
            }
        }

        public void OnEventRemoterFire()
        {
            if (EventRemoterFire != null)
            {
                CallEventRemoterFire();
            }
        }

        /// <summary>
        /// Passes the three values on unchanged; their wire form is handled in
        /// CallEventUpdateAmmoCount.
        /// </summary>
        public void OnEventUpdateAmmoCount(byte weaponId, int currentAmmo, int totalAmmo)
        {
            if (EventUpdateAmmoCount != null)
            {
                CallEventUpdateAmmoCount(weaponId, currentAmmo, totalAmmo);
            }
        }

        /// <summary>
        /// The value arriving here as uniqueId becomes the weaponId parameter of
        /// CallEventYourWeaponPickedUp without change.
        /// </summary>
        public void OnEventYourWeaponPickedUp(int uniqueId)
        {
            if (EventYourWeaponPickedUp != null)
            {
                CallEventYourWeaponPickedUp(uniqueId);
            }
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Returns the cached flag rather than the NetworkBehaviour property, so it reports false
        /// before OnStartLocalPlayer has run, even on the owning client's player object.
        /// </summary>
        public bool IsLocalPlayer()
        {
            return _isLocalPlayer;
        }

        /// <summary>
        /// Returns NetworkBehaviour.isServer, which is true on a host's copy of every player
        /// object, not only on the host's own player.
        /// </summary>
        public bool IsServer()
        {
            return isServer;
        }
        #endregion

        #region Command Function Calls

        /// <summary>
        /// Entry point for a local action. When no client is active it logs a warning and sends
        /// nothing. On any instance that is not the local player it does nothing at all, so calling
        /// it on a remote player's object has no effect. Otherwise it forwards to the CallCmd
        /// method.
        /// </summary>
        [Client]
        public void SendWeaponChangedEvent(byte weaponId, byte upgradeLevel)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogWarning("[Client] function 'System.Void Ixnenor.MazeMilitia.Gameplaycode.WeaponManagerUnet::SendWeaponChangedEvent(System.Byte,System.Byte)' called on server");
            }
            else
            {
                if (this.IsLocalPlayer())
                {
                    this.CallCmdSendWeaponChanged(weaponId, upgradeLevel);
                }
                return;
            }
        }

        /// <summary>
        /// Same gate as SendWeaponChangedEvent; firing carries no data, so the command holds only
        /// its id and the network id.
        /// </summary>
        [Client]
        public void SendWeaponFireEvent()
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogWarning("[Client] function 'System.Void Ixnenor.MazeMilitia.Gameplaycode.WeaponManagerUnet::SendWeaponFireEvent()' called on server");
            }
            else
            {
                if (this.IsLocalPlayer())
                {
                    this.CallCmdSendWeaponFire();
                }
                return;
            }
        }

        /// <summary>
        /// Same gate; reload also carries no data.
        /// </summary>
        [Client]
        public void SendWeaponReloadEvent()
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogWarning("[Client] function 'System.Void Ixnenor.MazeMilitia.Gameplaycode.WeaponManagerUnet::SendWeaponReloadEvent()' called on server");
            }
            else
            {
                if (this.IsLocalPlayer())
                {
                    this.CallCmdSendWeaponReload();
                }
                return;
            }
        }

        /// <summary>
        /// This overload sends CmdThrowGreande and ends in the parameterless
        /// Mediator.OnThrowGrenade on other clients.
        /// </summary>
        [Client]
        public void SendThrowGrenadeEvent()
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogWarning("[Client] function 'System.Void Ixnenor.MazeMilitia.Gameplaycode.WeaponManagerUnet::SendThrowGrenadeEvent()' called on server");
            }
            else
            {
                if (this.IsLocalPlayer())
                {
                    this.CallCmdThrowGreande();
                }
                return;
            }
        }

        /// <summary>
        /// This overload sends CmdThrowGreandeParam, so other clients reach Mediator.OnThrowGrenade
        /// with the same origin and direction instead of the parameterless call.
        /// </summary>
        [Client]
        public void SendThrowGrenadeEvent(UnityEngine.Vector3 origin, UnityEngine.Vector3 lookDirection)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogWarning("[Client] function 'System.Void Ixnenor.MazeMilitia.Gameplaycode.WeaponManagerUnet::SendThrowGrenadeEvent(UnityEngine.Vector3,UnityEngine.Vector3)' called on server");
            }
            else
            {
                if (this.IsLocalPlayer())
                {
                    this.CallCmdThrowGreandeParam(origin, lookDirection);
                }
                return;
            }
        }

        /// <summary>
        /// Same gate; remoter fire carries no data.
        /// </summary>
        [Client]
        public void SendRemoterFireEvent()
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogWarning("[Client] function 'System.Void Ixnenor.MazeMilitia.Gameplaycode.WeaponManagerUnet::SendRemoterFireEvent()' called on server");
            }
            else
            {
                if (this.IsLocalPlayer())
                {
                    this.CallCmdRemoterFire();
                }
                return;
            }
        }

        /// <summary>
        /// Same gate; the ammo values are passed on as given, with no range check here or on the
        /// server.
        /// </summary>
        [Client]
        public void SendWeaponAmmoCount(byte weaponId, int currentAmmo, int totalAmmo)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogWarning("[Client] function 'System.Void Ixnenor.MazeMilitia.Gameplaycode.WeaponManagerUnet::SendWeaponAmmoCount(System.Byte,System.Int32,System.Int32)' called on server");
            }
            else
            {
                if (this.IsLocalPlayer())
                {
                    this.CallCmdUpdateAmmoCount(weaponId, currentAmmo, totalAmmo);
                }
                return;
            }
        }

        /// <summary>
        /// The playerId given here arrives at CallCmdYouPickedUpWeaponOf as uniqueId.
        /// </summary>
        [Client]
        public void SendYouPickedUpWeaponOf(int playerId)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogWarning("[Client] function 'System.Void Ixnenor.MazeMilitia.Gameplaycode.WeaponManagerUnet::SendYouPickedUpWeaponOf(System.Int32)' called on server");
            }
            else
            {
                if (this.IsLocalPlayer())
                {
                    this.CallCmdYouPickedUpWeaponOf(playerId);
                }
                return;
            }
        }


        #endregion

        #region Callback
        /// <summary>
        /// Subscribed to EventUpdateAmmoCount in Awake. On the owning client's player object it
        /// returns early, because that client produced and sent these values; on every other copy
        /// it hands them to the Mediator.
        /// </summary>
        public void ReceiveWeaponAmmoCount(byte weaponId, int currentAmmo, int totalAmmo)
        {
            if (this.IsLocalPlayer())
            {
                return;
            }
            Mediator.ReceiveWeaponAmmoCount(weaponId, currentAmmo, totalAmmo);
        }

        /// <summary>
        /// For example, when player A switches weapon, A's own client finds _isLocalPlayer true on
        /// A's object and ignores the echo. Player B's client sees false on A's object and calls
        /// Mediator.OnWeaponChangedListener with the weapon id and upgrade level.
        /// </summary>
        public void OnWeaponChangedListener(byte weaponId, byte upgradeLevel)
        {
            if (this.IsLocalPlayer())
            {
                return;
            }
            Mediator.OnWeaponChangedListener(weaponId, upgradeLevel);
        }

        /// <summary>
        /// Same echo filter as OnWeaponChangedListener, for firing.
        /// </summary>
        public void OnWeaponFire()
        {
            if (this.IsLocalPlayer())
            {
                return;
            }
            Mediator.OnWeaponFire();
        }

        /// <summary>
        /// Same echo filter, for reloads.
        /// </summary>
        public void OnWeaponReload()
        {
            if (this.IsLocalPlayer())
            {
                return;
            }
            Mediator.OnWeaponReload();
        }

        /// <summary>
        /// Subscribed to EventThrowGrenade; the compiler binds this overload there because that
        /// event's delegate takes no arguments.
        /// </summary>
        public void OnThrowGrenade()
        {
            if (this.IsLocalPlayer())
            {
                return;
            }
            Mediator.OnThrowGrenade();
        }

        /// <summary>
        /// Subscribed to EventThrowGrenadeParam; the compiler binds this overload there because the
        /// delegate takes two Vector3 values.
        /// </summary>
        public void OnThrowGrenade(UnityEngine.Vector3 origin, UnityEngine.Vector3 lookDirection)
        {
            if (this.IsLocalPlayer())
            {
                return;
            }
            Mediator.OnThrowGrenade(origin, lookDirection);
        }

        /// <summary>
        /// Same echo filter, for remoter fire.
        /// </summary>
        public void OnRemoterFire()
        {
            if (this.IsLocalPlayer())
            {
                return;
            }
            Mediator.OnRemoterFire();
        }

        /// <summary>
        /// Same echo filter; the int is the one that originated in SendYouPickedUpWeaponOf.
        /// </summary>
        public void ReceiveYouPickedUpWeaponOf(int playerId)
        {
            if (this.IsLocalPlayer())
            {
                return;
            }
            Mediator.ReceiveYouPickedUpWeaponOf(playerId);
        }
        #endregion

        #region CommandCalls
        /// <summary>
        /// Runs on the server, reached either from InvokeCmdCmdSendWeaponChanged decoding a client
        /// message or directly from CallCmdSendWeaponChanged on a host. It only hands off to the On
        /// callback, which does the broadcast.
        /// </summary>
        [Command]
        private void CmdSendWeaponChanged(byte weaponId, byte upgradeLevel)
        {
            OnWeaponChanged(weaponId, upgradeLevel);
        }

        /// <summary>
        /// Server side of a reload; it only triggers the broadcast.
        /// </summary>
        [Command]
        private void CmdSendWeaponReload()
        {
            OnEventWeaponReload();
        }

        /// <summary>
        /// Server side of firing; it only triggers the broadcast.
        /// </summary>
        [Command]
        private void CmdSendWeaponFire()
        {
            OnEventWeaponFire();
        }

        /// <summary>
        /// Server side of the parameterless grenade throw.
        /// </summary>
        [Command]
        private void CmdThrowGreande()
        {
            OnEventThrowGrenade();
        }

        /// <summary>
        /// Server side of the grenade throw that carries an origin and a direction; the vectors are
        /// passed on unchanged.
        /// </summary>
        [Command]
        private void CmdThrowGreandeParam(UnityEngine.Vector3 origin, UnityEngine.Vector3 lookDirection)
        {
            OnEventThrowGrenadeParam(origin, lookDirection);
        }

        /// <summary>
        /// Server side of remoter fire.
        /// </summary>
        [Command]
        private void CmdRemoterFire()
        {
            OnEventRemoterFire();
        }

        /// <summary>
        /// Server side of the ammo update; the server takes the client's values as given.
        /// </summary>
        [Command]
        private void CmdUpdateAmmoCount(byte weaponId, int currentAmmo, int totalAmmo)
        {
            OnEventUpdateAmmoCount(weaponId, currentAmmo, totalAmmo);
        }

        /// <summary>
        /// Server side of the pickup notice; the id is passed on unchanged.
        /// </summary>
        [Command]
        void CmdYouPickedUpWeaponOf(int uniqueId)
        {
            OnEventYourWeaponPickedUp(uniqueId);
        }
        #endregion

        /// <summary>
        /// Runs only on the owning client's player object. After the base call it copies
        /// isLocalPlayer into the cache. Until this runs, IsLocalPlayer is false and every Send
        /// method does nothing on that object.
        /// </summary>
        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            _isLocalPlayer = isLocalPlayer;
        }

        /// <summary>
        /// Subscribes a listener to every event when the component is created. This gives the On
        /// callbacks a non-null event to broadcast on the server and gives the InvokeSyncEvent
        /// handlers a subscriber to raise on clients. The OnThrowGrenade method group is added to
        /// two events, and each addition picks the overload that matches that event's delegate.
        /// </summary>
        private void Awake()
        {
            EventWeaponChanged += OnWeaponChangedListener;
            EventWeaponFire += OnWeaponFire;
            EventWeaponReload += OnWeaponReload;
            EventThrowGrenade += OnThrowGrenade;
            EventThrowGrenadeParam += OnThrowGrenade;
            EventRemoterFire += OnRemoterFire;
            EventUpdateAmmoCount += ReceiveWeaponAmmoCount;
            EventYourWeaponPickedUp += ReceiveYouPickedUpWeaponOf;
        }

        /// <summary>
        /// Removes exactly the delegates Awake added. After this, the On callbacks see null events
        /// and stop broadcasting, and the invoke handlers find null events and ignore incoming
        /// messages for this object.
        /// </summary>
        private void OnDestroy()
        {
            EventWeaponChanged -= OnWeaponChangedListener;
            EventWeaponFire -= OnWeaponFire;
            EventWeaponReload -= OnWeaponReload;
            EventThrowGrenade -= OnThrowGrenade;
            EventThrowGrenadeParam -= OnThrowGrenade;
            EventRemoterFire -= OnRemoterFire;
            EventUpdateAmmoCount -= ReceiveWeaponAmmoCount;
            EventYourWeaponPickedUp -= ReceiveYouPickedUpWeaponOf;
        }
        private void UNetVersion()
        {
        }

        #region Unet
        /// <summary>
        /// Server-side receiver for a client command, registered in the static constructor under
        /// kCmdCmdSendWeaponChanged. It refuses to run without an active server, casts obj to this
        /// type and reads the arguments in exactly the order CallCmdSendWeaponChanged wrote them.
        /// Each packed uint is cast back to byte, so a weaponId of 200 returns as 200.
        /// </summary>
        protected static void InvokeCmdCmdSendWeaponChanged(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Command CmdSendWeaponChanged called on client.");
                return;
            }
            ((WeaponManagerUnet)obj).CmdSendWeaponChanged((byte)reader.ReadPackedUInt32(), (byte)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Same server guard; the reload command has no arguments to read.
        /// </summary>
        protected static void InvokeCmdCmdSendWeaponReload(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Command CmdSendWeaponReload called on client.");
                return;
            }
            ((WeaponManagerUnet)obj).CmdSendWeaponReload();
        }

        /// <summary>
        /// Same server guard; the fire command has no arguments to read.
        /// </summary>
        protected static void InvokeCmdCmdSendWeaponFire(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Command CmdSendWeaponFire called on client.");
                return;
            }
            ((WeaponManagerUnet)obj).CmdSendWeaponFire();
        }

        /// <summary>
        /// Same server guard; no arguments.
        /// </summary>
        protected static void InvokeCmdCmdThrowGreande(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Command CmdThrowGreande called on client.");
                return;
            }
            ((WeaponManagerUnet)obj).CmdThrowGreande();
        }

        /// <summary>
        /// The first ReadVector3 yields origin and the second lookDirection; swapping the writes in
        /// CallCmdThrowGreandeParam would swap the two vectors without any error.
        /// </summary>
        protected static void InvokeCmdCmdThrowGreandeParam(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Command CmdThrowGreandeParam called on client.");
                return;
            }
            ((WeaponManagerUnet)obj).CmdThrowGreandeParam(reader.ReadVector3(), reader.ReadVector3());
        }

        /// <summary>
        /// Same server guard; no arguments.
        /// </summary>
        protected static void InvokeCmdCmdRemoterFire(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Command CmdRemoterFire called on client.");
                return;
            }
            ((WeaponManagerUnet)obj).CmdRemoterFire();
        }

        /// <summary>
        /// Reads the byte and the two ints back in write order. Because the writer cast each int to
        /// uint, a negative count survives the trip: -1 is written as 4294967295 and the int cast
        /// turns it back into -1.
        /// </summary>
        protected static void InvokeCmdCmdUpdateAmmoCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Command CmdUpdateAmmoCount called on client.");
                return;
            }
            ((WeaponManagerUnet)obj).CmdUpdateAmmoCount((byte)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one packed value and casts it back to int, mirroring the uint cast in
        /// CallCmdYouPickedUpWeaponOf.
        /// </summary>
        protected static void InvokeCmdCmdYouPickedUpWeaponOf(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Command CmdYouPickedUpWeaponOf called on client.");
                return;
            }
            ((WeaponManagerUnet)obj).CmdYouPickedUpWeaponOf((int)reader.ReadPackedUInt32());
        }



        /// <summary>
        /// Client side of a command. It logs an error and returns when no client is active. When
        /// this instance is also the server, as on a host, it calls the Cmd directly with no
        /// message. Otherwise it builds a message of two shorts (0 then 5), the packed command id,
        /// this object's NetworkIdentity netId and the arguments, and passes it to
        /// SendCommandInternal.
        /// </summary>
        public void CallCmdSendWeaponChanged(byte weaponId, byte upgradeLevel)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Command function CmdSendWeaponChanged called on server.");
                return;
            }
            if (base.isServer)
            {
                this.CmdSendWeaponChanged(weaponId, upgradeLevel);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            // This id must equal the key the static constructor registers for
            // InvokeCmdCmdSendWeaponChanged, or the server cannot dispatch the message.
            networkWriter.WritePackedUInt32((uint)kCmdCmdSendWeaponChanged);
            // GetComponent runs on every send, so the object must carry a NetworkIdentity;
            // otherwise this line throws.
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            // Each byte is widened to uint and packed; the packed form has variable length, so
            // small ids take fewer bytes than a fixed four-byte write.
            networkWriter.WritePackedUInt32((uint)weaponId);
            networkWriter.WritePackedUInt32((uint)upgradeLevel);
            SendCommandInternal(networkWriter, 0, "CmdSendWeaponChanged");
        }

        /// <summary>
        /// Same structure as CallCmdSendWeaponChanged, with no arguments after the netId.
        /// </summary>
        public void CallCmdSendWeaponReload()
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Command function CmdSendWeaponReload called on server.");
                return;
            }
            if (base.isServer)
            {
                this.CmdSendWeaponReload();
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdSendWeaponReload);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendCommandInternal(networkWriter, 0, "CmdSendWeaponReload");
        }

        /// <summary>
        /// Same structure, with no arguments after the netId.
        /// </summary>
        public void CallCmdSendWeaponFire()
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Command function CmdSendWeaponFire called on server.");
                return;
            }
            if (base.isServer)
            {
                this.CmdSendWeaponFire();
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdSendWeaponFire);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendCommandInternal(networkWriter, 0, "CmdSendWeaponFire");
        }

        /// <summary>
        /// Same structure, with no arguments after the netId.
        /// </summary>
        public void CallCmdThrowGreande()
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Command function CmdThrowGreande called on server.");
                return;
            }
            if (base.isServer)
            {
                this.CmdThrowGreande();
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdThrowGreande);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendCommandInternal(networkWriter, 0, "CmdThrowGreande");
        }

        /// <summary>
        /// Same structure; the two vectors are written with the plain Vector3 overload, not packed,
        /// and their order must match the two ReadVector3 calls on the server.
        /// </summary>
        public void CallCmdThrowGreandeParam(UnityEngine.Vector3 origin, UnityEngine.Vector3 lookDirection)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Command function CmdThrowGreandeParam called on server.");
                return;
            }
            if (base.isServer)
            {
                this.CmdThrowGreandeParam(origin, lookDirection);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdThrowGreandeParam);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(origin);
            networkWriter.Write(lookDirection);
            SendCommandInternal(networkWriter, 0, "CmdThrowGreandeParam");
        }

        /// <summary>
        /// Same structure, with no arguments after the netId.
        /// </summary>
        public void CallCmdRemoterFire()
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Command function CmdRemoterFire called on server.");
                return;
            }
            if (base.isServer)
            {
                this.CmdRemoterFire();
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdRemoterFire);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendCommandInternal(networkWriter, 0, "CmdRemoterFire");
        }

        /// <summary>
        /// Same structure with three packed values. For example, currentAmmo 30 and totalAmmo 120
        /// are written as packed 30 and 120; a negative int becomes a large uint and takes the
        /// longest packed form.
        /// </summary>
        public void CallCmdUpdateAmmoCount(byte weaponId, int currentAmmo, int totalAmmo)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Command function CmdUpdateAmmoCount called on server.");
                return;
            }
            if (base.isServer)
            {
                this.CmdUpdateAmmoCount(weaponId, currentAmmo, totalAmmo);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdUpdateAmmoCount);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)weaponId);
            networkWriter.WritePackedUInt32((uint)currentAmmo);
            networkWriter.WritePackedUInt32((uint)totalAmmo);
            SendCommandInternal(networkWriter, 0, "CmdUpdateAmmoCount");
        }

        /// <summary>
        /// Same structure; the int is cast to uint for the packed write and cast back on the
        /// server.
        /// </summary>
        public void CallCmdYouPickedUpWeaponOf(int uniqueId)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Command function CmdYouPickedUpWeaponOf called on server.");
                return;
            }
            if (base.isServer)
            {
                this.CmdYouPickedUpWeaponOf(uniqueId);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdYouPickedUpWeaponOf);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)uniqueId);
            SendCommandInternal(networkWriter, 0, "CmdYouPickedUpWeaponOf");
        }

        /// <summary>
        /// Client-side receiver for a broadcast. It refuses to run without an active client and
        /// returns without reading when no one is subscribed. Otherwise it reads the arguments in
        /// the order CallEventWeaponChanged wrote them and raises the event, which reaches
        /// OnWeaponChangedListener through the Awake subscription.
        /// </summary>
        protected static void InvokeSyncEventEventWeaponChanged(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Event EventWeaponChanged called on server.");
                return;
            }
            if (((WeaponManagerUnet)obj).EventWeaponChanged == null)
            {
                return;
            }
            ((WeaponManagerUnet)obj).EventWeaponChanged((byte)reader.ReadPackedUInt32(), (byte)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Server-side broadcast. It logs an error and returns when no server is active, then
        /// writes two shorts (0 then 7, where command messages use 5), the packed event id, the
        /// netId and the arguments, and passes the message to SendEventInternal.
        /// </summary>
        public void CallEventWeaponChanged(byte weaponId, byte upgradeLevel)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Event EventWeaponChanged called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)7);
            networkWriter.WritePackedUInt32((uint)kEventEventWeaponChanged);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)weaponId);
            networkWriter.WritePackedUInt32((uint)upgradeLevel);
            base.SendEventInternal(networkWriter, 0, "EventWeaponChanged");
        }

        /// <summary>
        /// Same guards as InvokeSyncEventEventWeaponChanged; raises the fire event with no
        /// arguments.
        /// </summary>
        protected static void InvokeSyncEventEventWeaponFire(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Event EventWeaponFire called on server.");
                return;
            }
            if (((WeaponManagerUnet)obj).EventWeaponFire == null)
            {
                return;
            }
            ((WeaponManagerUnet)obj).EventWeaponFire();
        }

        /// <summary>
        /// Same layout as CallEventWeaponChanged, with no arguments after the netId.
        /// </summary>
        public void CallEventWeaponFire()
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Event EventWeaponFire called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)7);
            networkWriter.WritePackedUInt32((uint)kEventEventWeaponFire);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            base.SendEventInternal(networkWriter, 0, "EventWeaponFire");
        }

        /// <summary>
        /// Same guards; raises the reload event with no arguments.
        /// </summary>
        protected static void InvokeSyncEventEventWeaponReload(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Event EventWeaponReload called on server.");
                return;
            }
            if (((WeaponManagerUnet)obj).EventWeaponReload == null)
            {
                return;
            }
            ((WeaponManagerUnet)obj).EventWeaponReload();
        }

        /// <summary>
        /// Same layout, with no arguments after the netId.
        /// </summary>
        public void CallEventWeaponReload()
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Event EventWeaponReload called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)7);
            networkWriter.WritePackedUInt32((uint)kEventEventWeaponReload);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            base.SendEventInternal(networkWriter, 0, "EventWeaponReload");
        }

        /// <summary>
        /// Same guards; raises the parameterless grenade event.
        /// </summary>
        protected static void InvokeSyncEventEventThrowGrenade(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Event EventThrowGrenade called on server.");
                return;
            }
            if (((WeaponManagerUnet)obj).EventThrowGrenade == null)
            {
                return;
            }
            ((WeaponManagerUnet)obj).EventThrowGrenade();
        }

        /// <summary>
        /// Same layout, with no arguments after the netId.
        /// </summary>
        public void CallEventThrowGrenade()
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Event EventThrowGrenade called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)7);
            networkWriter.WritePackedUInt32((uint)kEventEventThrowGrenade);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            base.SendEventInternal(networkWriter, 0, "EventThrowGrenade");
        }

        /// <summary>
        /// The vectors are read as origin then lookDirection, matching CallEventThrowGrenadeParam.
        /// </summary>
        protected static void InvokeSyncEventEventThrowGrenadeParam(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Event EventThrowGrenadeParam called on server.");
                return;
            }
            if (((WeaponManagerUnet)obj).EventThrowGrenadeParam == null)
            {
                return;
            }
            ((WeaponManagerUnet)obj).EventThrowGrenadeParam(reader.ReadVector3(), reader.ReadVector3());
        }

        /// <summary>
        /// Writes the two vectors unpacked, in the order the client handler reads them.
        /// </summary>
        public void CallEventThrowGrenadeParam(UnityEngine.Vector3 origin, UnityEngine.Vector3 lookDirection)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Event EventThrowGrenadeParam called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)7);
            networkWriter.WritePackedUInt32((uint)kEventEventThrowGrenadeParam);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.Write(origin);
            networkWriter.Write(lookDirection);
            base.SendEventInternal(networkWriter, 0, "EventThrowGrenadeParam");
        }

        /// <summary>
        /// Same guards; raises the remoter fire event with no arguments.
        /// </summary>
        protected static void InvokeSyncEventEventRemoterFire(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Event EventRemoterFire called on server.");
                return;
            }
            if (((WeaponManagerUnet)obj).EventRemoterFire == null)
            {
                return;
            }
            ((WeaponManagerUnet)obj).EventRemoterFire();
        }

        /// <summary>
        /// Same layout, with no arguments after the netId.
        /// </summary>
        public void CallEventRemoterFire()
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Event EventRemoterFire called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)7);
            networkWriter.WritePackedUInt32((uint)kEventEventRemoterFire);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            base.SendEventInternal(networkWriter, 0, "EventRemoterFire");
        }

        /// <summary>
        /// Casts the three packed values back to byte, int and int, undoing the uint casts in
        /// CallEventUpdateAmmoCount, so negative counts round-trip as in the command path.
        /// </summary>
        protected static void InvokeSyncEventEventUpdateAmmoCount(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Event EventUpdateAmmoCount called on server.");
                return;
            }
            if (((WeaponManagerUnet)obj).EventUpdateAmmoCount == null)
            {
                return;
            }
            ((WeaponManagerUnet)obj).EventUpdateAmmoCount((byte)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Same layout, with the weapon id and both counts widened to uint and packed, in the order
        /// the client handler reads them.
        /// </summary>
        public void CallEventUpdateAmmoCount(byte weaponId, int currentAmmo, int totalAmmo)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Event EventUpdateAmmoCount called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)7);
            networkWriter.WritePackedUInt32((uint)kEventEventUpdateAmmoCount);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)weaponId);
            networkWriter.WritePackedUInt32((uint)currentAmmo);
            networkWriter.WritePackedUInt32((uint)totalAmmo);
            base.SendEventInternal(networkWriter, 0, "EventUpdateAmmoCount");
        }

        /// <summary>
        /// Reads one packed value and casts it back to int before raising the pickup event.
        /// </summary>
        protected static void InvokeSyncEventEventYourWeaponPickedUp(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Event EventYourWeaponPickedUp called on server.");
                return;
            }
            if (((WeaponManagerUnet)obj).EventYourWeaponPickedUp == null)
            {
                return;
            }
            ((WeaponManagerUnet)obj).EventYourWeaponPickedUp((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// The weaponId here carries whatever int arrived through CmdYouPickedUpWeaponOf as
        /// uniqueId.
        /// </summary>
        public void CallEventYourWeaponPickedUp(int weaponId)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("Event EventYourWeaponPickedUp called on client.");
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)7);
            networkWriter.WritePackedUInt32((uint)kEventEventYourWeaponPickedUp);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)weaponId);
            base.SendEventInternal(networkWriter, 0, "EventYourWeaponPickedUp");
        }
        #endregion
        /// <summary>
        /// Returns the same 4 that appears in the class's NetworkSettings attribute and in the
        /// NetworkCRC.RegisterBehaviour call in the static constructor.
        /// </summary>
        public override int GetNetworkChannel()
        {
            return 4;
        }

        #region Unet Registering
        /// <summary>
        /// Each command id is written by its CallCmd method and registered for its InvokeCmd
        /// handler. Sender and receiver must agree on every value, and each must be distinct among
        /// this type's commands, since the id alone selects the handler.
        /// </summary>
        private static int kCmdCmdSendWeaponChanged = 782661783;
        private static int kCmdCmdSendWeaponReload = -1764514986;
        private static int kCmdCmdSendWeaponFire = 1226859315;
        private static int kCmdCmdThrowGreande = 724798683;
        private static int kCmdCmdThrowGreandeParam = 1030646898;
        private static int kCmdCmdRemoterFire = 1325588681;
        private static int kCmdCmdUpdateAmmoCount = -1871770593;
        private static int kCmdCmdYouPickedUpWeaponOf = 1695211572;
        /// <summary>
        /// Event ids play the same role for CallEvent and InvokeSyncEvent pairs, and must likewise
        /// be distinct among this type's events.
        /// </summary>
        private static int kEventEventWeaponChanged = -1938574465;
        private static int kEventEventWeaponFire = 282022219;
        private static int kEventEventWeaponReload = 780102510;
        private static int kEventEventThrowGrenade = -515452895;
        private static int kEventEventThrowGrenadeParam = 660620524;
        private static int kEventEventRemoterFire = -1485378167;
        private static int kEventEventUpdateAmmoCount = 1116649695;
        private static int kEventEventYourWeaponPickedUp = 1875873379;
        /// <summary>
        /// Runs once, before the type is first used. It registers each InvokeCmd handler as a
        /// command delegate and each InvokeSyncEvent handler as an event delegate under its id. A
        /// message whose id has no registration here has no handler to dispatch it.
        /// </summary>
        static WeaponManagerUnet()
        {
            NetworkBehaviour.RegisterCommandDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kCmdCmdSendWeaponChanged, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeCmdCmdSendWeaponChanged));
            NetworkBehaviour.RegisterCommandDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kCmdCmdSendWeaponReload, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeCmdCmdSendWeaponReload));
            NetworkBehaviour.RegisterCommandDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kCmdCmdSendWeaponFire, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeCmdCmdSendWeaponFire));
            NetworkBehaviour.RegisterCommandDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kCmdCmdThrowGreande, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeCmdCmdThrowGreande));
            NetworkBehaviour.RegisterCommandDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kCmdCmdThrowGreandeParam, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeCmdCmdThrowGreandeParam));
            NetworkBehaviour.RegisterCommandDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kCmdCmdRemoterFire, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeCmdCmdRemoterFire));
            NetworkBehaviour.RegisterCommandDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kCmdCmdUpdateAmmoCount, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeCmdCmdUpdateAmmoCount));
            NetworkBehaviour.RegisterCommandDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kCmdCmdYouPickedUpWeaponOf, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeCmdCmdYouPickedUpWeaponOf));
            NetworkBehaviour.RegisterEventDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kEventEventWeaponChanged, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeSyncEventEventWeaponChanged));
            NetworkBehaviour.RegisterEventDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kEventEventWeaponFire, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeSyncEventEventWeaponFire));
            NetworkBehaviour.RegisterEventDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kEventEventWeaponReload, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeSyncEventEventWeaponReload));
            NetworkBehaviour.RegisterEventDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kEventEventThrowGrenade, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeSyncEventEventThrowGrenade));
            NetworkBehaviour.RegisterEventDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kEventEventThrowGrenadeParam, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeSyncEventEventThrowGrenadeParam));
            NetworkBehaviour.RegisterEventDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kEventEventRemoterFire, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeSyncEventEventRemoterFire));
            NetworkBehaviour.RegisterEventDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kEventEventUpdateAmmoCount, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeSyncEventEventUpdateAmmoCount));
            NetworkBehaviour.RegisterEventDelegate(typeof(WeaponManagerUnet), WeaponManagerUnet.kEventEventYourWeaponPickedUp, new NetworkBehaviour.CmdDelegate(WeaponManagerUnet.InvokeSyncEventEventYourWeaponPickedUp));
            // Records this behaviour's name with the value 4, the same number returned by
            // GetNetworkChannel.
            NetworkCRC.RegisterBehaviour("WeaponManagerUnet", 4);
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Writes nothing and returns false, so this component adds no state to spawn or update
        /// messages; all of its traffic goes through commands and sync events.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            return false;
        }

        /// <summary>
        /// Reads nothing, matching OnSerialize; if OnSerialize ever writes data, this method must
        /// read it back in the same order.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
        #endregion
    }
}
