using System;
using ExitGames.Client.Photon;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The match values kept in the Photon room's custom properties, so that every client in the
    /// room, and one joining later, reads the same ones. Call only while in a room.
    /// </summary>
    public static class PhotonPropertiesHelper
    {
        private const string GameStartKey = "gs";
        private const string RoundsPlayedKey = "rp";
        private const string RoundTimeKey = "rt";
        private const string RoundTimeSetAtKey = "rts";

        /// <summary>Whether a round is running in the room.</summary>
        public static void SetGameStartProperty(bool isStarted)
        {
            PhotonNetwork.room.SetCustomProperties(new Hashtable { { GameStartKey, isStarted } });
        }

        /// <summary>The quick-join rounds played in the room; 0 before any was set.</summary>
        public static int GetNoOfRoundsPlayedProperty()
        {
            object rounds = PhotonNetwork.room.CustomProperties[RoundsPlayedKey];
            return rounds == null ? 0 : (int)rounds;
        }

        public static void SetNoOfRoundsPlayedProperty(int roundPlayed)
        {
            PhotonNetwork.room.SetCustomProperties(new Hashtable { { RoundsPlayedKey, roundPlayed } });
        }

        /// <summary>
        /// While no round is running in the room, the client starting one takes over as master
        /// client, so the round is driven from a client that is in the game.
        /// </summary>
        public static void MakeMeMasterClientIfNeeded()
        {
            if (!PhotonNetwork.isMasterClient && !Equals(PhotonNetwork.room.CustomProperties[GameStartKey], true))
            {
                PhotonNetwork.SetMasterClient(PhotonNetwork.player);
            }
        }

        /// <summary>
        /// Seconds left of the round time last set, counted on the server's clock; 0 when none was
        /// set or it has run out.
        /// </summary>
        public static int GetRemainingTimePropety()
        {
            Hashtable properties = PhotonNetwork.room.CustomProperties;
            if (properties[RoundTimeKey] == null)
            {
                return 0;
            }
            int elapsed = (int)(PhotonNetwork.time - (double)properties[RoundTimeSetAtKey]);
            return Math.Max(0, (int)properties[RoundTimeKey] - elapsed);
        }

        /// <summary>Starts the room's round time of that many seconds from now.</summary>
        public static void SetRoundTimeProperty(int seconds)
        {
            PhotonNetwork.room.SetCustomProperties(new Hashtable { { RoundTimeKey, seconds }, { RoundTimeSetAtKey, PhotonNetwork.time } });
        }
    }
}
