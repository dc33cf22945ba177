using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// Holds the menu's multiplayer panels for the code that opens and closes them.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        public static UIManager Instance;

        public LANCreateJoinPanel lan_CreateJoinPanel;
        public LANModeSelectPanel lan_ModeSelectPanel;
        public LANGameDataSetPanel lan_GameDataSetPanel;
        public LANJoinGamePanel lan_JoinGamePanel;
        public LANPlayerListPanel lan_PlayerListPanel;
        public OnlineCreateJoinPanel online_CreateJoinPanel;
        public OnlineModeSelectPanel online_ModeSelectPanel;
        public OnlineGameDataSetPanel online_GameDataSetPanel;
        public OnlinePlayerListPanel online_playerListPanel;
        /// <summary>The screen for joining a friend's game; with it open, the friends panel lays out join cards.</summary>
        public GameObject online_JoinGamePanel;
        /// <summary>Receives the friends' online-status answers (FireBaseHandler).</summary>
        public FireBaseHandler online_preStatusHandler;
        public com.clans.UI.ClanPanel clanPanel;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>Counts seconds down to zero, telling onTick the time left each frame, then runs onCompleted.</summary>
        public LTDescr StartCountDown(float seconds, System.Action<float> onTick, System.Action onCompleted)
        {
            return LeanTween.value(gameObject, seconds, 0f, seconds).setOnUpdate(onTick).setOnComplete(onCompleted);
        }
    }
}
