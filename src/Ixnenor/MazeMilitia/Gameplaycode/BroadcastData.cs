using System;
using Newtonsoft.Json;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// What a LAN host broadcasts about its game, as JSON. A change of the player counts is raised
    /// to the host card that shows them.
    /// </summary>
    public class BroadcastData
    {
        public string mazeName;
        public string gameMode;
        public string gameName;
        public int maxPlayers;

        [JsonIgnore]
        public Action<int> joinedValueChanged;
        [JsonIgnore]
        public Action<int> availbleValueChanged;

        private int _availablePlayerCount;
        private int _joinedPlayerCount;

        public int AvailablePlayerCount
        {
            get { return _availablePlayerCount; }
            set
            {
                _availablePlayerCount = value;
                if (availbleValueChanged != null)
                {
                    availbleValueChanged(value);
                }
            }
        }

        public int JoinedPlayerCount
        {
            get { return _joinedPlayerCount; }
            set
            {
                _joinedPlayerCount = value;
                if (joinedValueChanged != null)
                {
                    joinedValueChanged(value);
                }
            }
        }

        public static BroadcastData DeserializeBroadcastData(string data)
        {
            return JsonConvert.DeserializeObject<BroadcastData>(data);
        }
    }
}
