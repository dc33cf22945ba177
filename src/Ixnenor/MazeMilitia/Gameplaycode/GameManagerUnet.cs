/*
 * Relays seven round messages from the server to its clients. A server-side call such as
 * RpcStartGame writes the event's hash, this object's netId and any int arguments into a UNet
 * message. On each client, the registration in the static constructor routes that hash to the
 * matching InvokeSyncEvent method. That method raises the [SyncEvent] field, and the handler added
 * in Awake passes the message to Mediator. Mediator is read each time a handler runs, so it may be
 * set after Awake but must be set before the first event arrives.
 */
using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The UNet relay of the round's messages on a LAN: what the server's GameManager sends goes
    /// to every client, the host's own included, as a [SyncEvent], and each client's copy hands it
    /// to its GameManager through the mediator. Like WeaponManagerUnet it holds the code Unity's
    /// weaver would generate for its events (the writing in SendEvent, InvokeSyncEvent*).
    /// </summary>
    public class GameManagerUnet : NetworkBehaviour, IGameManagerRelay
    {
        /// <summary>
        /// The three event shapes: no arguments, one int, or two ints. They match the packed values
        /// SendEvent writes and the InvokeSyncEvent methods read back.
        /// </summary>
        public delegate void RoundEvent();
        public delegate void SecondsEvent(int seconds);
        public delegate void PlayerPositionEvent(int id, int positionIndex);

        /// <summary>
        /// Each [SyncEvent] field has a hash constant, an InvokeSyncEvent method and a registration
        /// below it. Adding an event needs all four, plus a sender that passes the same hash.
        /// </summary>
        [SyncEvent]
        public event RoundEvent EventStartGame;
        [SyncEvent]
        public event RoundEvent EventRestartGame;
        [SyncEvent]
        public event RoundEvent EventGameRestartAfterRoundComplete;
        [SyncEvent]
        public event RoundEvent EventRedirectToGameRestart;
        [SyncEvent]
        public event RoundEvent EventRoundLimitReached;
        [SyncEvent]
        public event SecondsEvent EventRemainingTime;
        [SyncEvent]
        public event PlayerPositionEvent EventSetPlayersPosition;

        public GameManagerMediator Mediator { get; set; }

        /// <summary>
        /// Subscribing here leaves every event field non-null, so the InvokeSyncEvent methods can
        /// raise them without a null check; the lambdas look up Mediator only when they run.
        /// </summary>
        private void Awake()
        {
            EventStartGame += () => Mediator.RpcStartGameReceived();
            EventRestartGame += () => Mediator.RpcRestartGameReceived();
            EventGameRestartAfterRoundComplete += () => Mediator.RpcGameRestartAfterRoundCompleteReceived();
            EventRedirectToGameRestart += () => Mediator.RpcRedirectToGameRestartReceived();
            EventRoundLimitReached += () => Mediator.LogRoundLimitReachedEventReceived();
            EventRemainingTime += seconds => Mediator.ReceiveRemainingTime(seconds);
            EventSetPlayersPosition += (id, positionIndex) => Mediator.RpcSetPlayersPositionReceived(id, positionIndex);
        }

        /// <summary>
        /// Each sender passes its event's hash and name to SendEvent, so a call made on a client
        /// sends nothing.
        /// </summary>
        public void RpcStartGame()
        {
            SendEvent(kEventEventStartGame, "EventStartGame");
        }

        public void RpcRestartGame()
        {
            SendEvent(kEventEventRestartGame, "EventRestartGame");
        }

        public void RpcGameRestartAfterRoundComplete()
        {
            SendEvent(kEventEventGameRestartAfterRoundComplete, "EventGameRestartAfterRoundComplete");
        }

        public void RpcRedirectToGameRestart()
        {
            SendEvent(kEventEventRedirectToGameRestart, "EventRedirectToGameRestart");
        }

        public void LogRoundLimitReachedEvent()
        {
            SendEvent(kEventEventRoundLimitReached, "EventRoundLimitReached");
        }

        public void SendRemainingTime(int seconds)
        {
            SendEvent(kEventEventRemainingTime, "EventRemainingTime", seconds);
        }

        public void RpcSetPlayersPosition(int id, int positionIndex)
        {
            SendEvent(kEventEventSetPlayersPosition, "EventSetPlayersPosition", id, positionIndex);
        }

        /// <summary>
        /// Only the server raises an event, its arguments packed after the header; a client's
        /// GameManager, which also ticks its round clock, sends nothing.
        /// </summary>
        void SendEvent(int hash, string eventName, params int[] args)
        {
            if (!NetworkServer.active)
            {
                return;
            }
            // The message is the header's two shorts, then the hash and netId that the receiver
            // uses to find the handler and the object, then the arguments in call order.
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)7);
            networkWriter.WritePackedUInt32((uint)hash);
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            foreach (int arg in args)
            {
                // The uint cast keeps the bits and the receiver's int cast restores them, so -5
                // goes out as 4294967291 and reads back as -5.
                networkWriter.WritePackedUInt32((uint)arg);
            }
            SendEventInternal(networkWriter, 0, eventName);
        }

        /// <summary>The client's copy that an event reached; null on the server alone.</summary>
        static GameManagerUnet Receiver(NetworkBehaviour obj, string eventName)
        {
            // On a server with no client running, the event logs an error and is skipped; on a
            // host the client is active, so the event is raised there too.
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("Event " + eventName + " called on server.");
                return null;
            }
            return (GameManagerUnet)obj;
        }

        protected static void InvokeSyncEventEventStartGame(NetworkBehaviour obj, NetworkReader reader)
        {
            GameManagerUnet receiver = Receiver(obj, "EventStartGame");
            if (receiver != null) receiver.EventStartGame();
        }

        protected static void InvokeSyncEventEventRestartGame(NetworkBehaviour obj, NetworkReader reader)
        {
            GameManagerUnet receiver = Receiver(obj, "EventRestartGame");
            if (receiver != null) receiver.EventRestartGame();
        }

        protected static void InvokeSyncEventEventGameRestartAfterRoundComplete(NetworkBehaviour obj, NetworkReader reader)
        {
            GameManagerUnet receiver = Receiver(obj, "EventGameRestartAfterRoundComplete");
            if (receiver != null) receiver.EventGameRestartAfterRoundComplete();
        }

        protected static void InvokeSyncEventEventRedirectToGameRestart(NetworkBehaviour obj, NetworkReader reader)
        {
            GameManagerUnet receiver = Receiver(obj, "EventRedirectToGameRestart");
            if (receiver != null) receiver.EventRedirectToGameRestart();
        }

        protected static void InvokeSyncEventEventRoundLimitReached(NetworkBehaviour obj, NetworkReader reader)
        {
            GameManagerUnet receiver = Receiver(obj, "EventRoundLimitReached");
            if (receiver != null) receiver.EventRoundLimitReached();
        }

        protected static void InvokeSyncEventEventRemainingTime(NetworkBehaviour obj, NetworkReader reader)
        {
            GameManagerUnet receiver = Receiver(obj, "EventRemainingTime");
            if (receiver != null) receiver.EventRemainingTime((int)reader.ReadPackedUInt32());
        }

        protected static void InvokeSyncEventEventSetPlayersPosition(NetworkBehaviour obj, NetworkReader reader)
        {
            GameManagerUnet receiver = Receiver(obj, "EventSetPlayersPosition");
            // C# evaluates arguments left to right, so the first read is id and the second is
            // positionIndex, the order in which RpcSetPlayersPosition wrote them.
            if (receiver != null) receiver.EventSetPlayersPosition((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// A sender and its handler are matched only by these values, so each must stay unique and
        /// be the same in every build that joins a match.
        /// </summary>
        private static int kEventEventStartGame = 1349207481;
        private static int kEventEventRestartGame = -1167592406;
        private static int kEventEventGameRestartAfterRoundComplete = 612960735;
        private static int kEventEventRedirectToGameRestart = -2071829046;
        private static int kEventEventRoundLimitReached = 1965384012;
        private static int kEventEventRemainingTime = -412893541;
        private static int kEventEventSetPlayersPosition = 889130262;

        /// <summary>
        /// Runs once, before any instance exists, and registers each InvokeSyncEvent method under
        /// its hash for this type, so that incoming events can be routed to it.
        /// </summary>
        static GameManagerUnet()
        {
            RegisterEventDelegate(typeof(GameManagerUnet), kEventEventStartGame, InvokeSyncEventEventStartGame);
            RegisterEventDelegate(typeof(GameManagerUnet), kEventEventRestartGame, InvokeSyncEventEventRestartGame);
            RegisterEventDelegate(typeof(GameManagerUnet), kEventEventGameRestartAfterRoundComplete, InvokeSyncEventEventGameRestartAfterRoundComplete);
            RegisterEventDelegate(typeof(GameManagerUnet), kEventEventRedirectToGameRestart, InvokeSyncEventEventRedirectToGameRestart);
            RegisterEventDelegate(typeof(GameManagerUnet), kEventEventRoundLimitReached, InvokeSyncEventEventRoundLimitReached);
            RegisterEventDelegate(typeof(GameManagerUnet), kEventEventRemainingTime, InvokeSyncEventEventRemainingTime);
            RegisterEventDelegate(typeof(GameManagerUnet), kEventEventSetPlayersPosition, InvokeSyncEventEventSetPlayersPosition);
        }
    }
}
