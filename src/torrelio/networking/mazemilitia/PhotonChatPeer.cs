using System;

namespace torrelio.networking.mazemilitia
{
    /// <summary>
    /// The room's chat over Photon: a message broadcast in the room reaches every player's copy
    /// of this peer through its view, which hands it with its sender to the listeners.
    /// </summary>
    public class PhotonChatPeer : Photon.PunBehaviour
    {
        /// <summary>A message sent to chosen players: sender, text (the chat panel listens; nothing sends one yet).</summary>
        public static Action<PhotonPlayer, string> messageReceived;
        /// <summary>A message sent to the whole room: sender, text.</summary>
        public static Action<PhotonPlayer, string> broadcastMessageReceived;

        static PhotonChatPeer _instance;

        void Awake()
        {
            _instance = this;
        }

        public static void BroadcastMessageInRoom(string message)
        {
            _instance.photonView.RPC("ReceiveBroadcastMessage", PhotonTargets.All, message, PhotonNetwork.player);
        }

        [PunRPC]
        void ReceiveBroadcastMessage(string message, PhotonPlayer sender)
        {
            if (broadcastMessageReceived != null)
            {
                broadcastMessageReceived(sender, message);
            }
        }
    }
}
