/*
 * Holds the selected match settings (maze, mode, room type, filter) and schedules the local
 * notification for players who are not playing. It also offers static helpers that add currency
 * amounts, given as strings, to the saved game data. Awake keeps the first instance and starts
 * OnStart; setting Mazename also copies the name into DataManager's start data and broadcast data.
 */
using System.Collections;
using Ixnenor.MazeMilitia.Gameplaycode;
using I2.Loc;

namespace com.ixnenor.mazemilitia
{
    public class GameManager : UnityEngine.MonoBehaviour
    {
        public static GameManager Instance;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                StartCoroutine(OnStart());
            }
        }

        private IEnumerator OnStart()
        {
            // Rescheduling on every language change keeps the notification text in the current
            // language; the first schedule comes two seconds after start. Only the first instance
            // subscribes.
            LocalizationManager.OnLocalizeEvent += LNBase.ScheduleNonPlayingNotification;
            yield return new UnityEngine.WaitForSeconds(2.0f);
            LNBase.ScheduleNonPlayingNotification();
        }

        private string _mazename;
        public MazeType mazeType = MazeType.warehouse;
        public GameMode gametype;
        public RoomType roomtype;
        public bool isMazeFilterEnable;
        public string Mazename
        {
            set
            {
                _mazename = value;
                DataManager.Instance.gameStartData.MazeName = _mazename;
                DataManager.Instance.broadcastData.mazeName = _mazename;
            }
            get
            {
                return _mazename;
            }
        }
        public static void SetGameGoldCurrency(string gold)
        {
            DebugHelper.Log("Gold Game Currency Add From Notification is : " + gold);
            // int.Parse turns "50" into +50; a string that is not a number throws before anything
            // changes.
            torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.Gold += int.Parse(gold);
        }

        public static void SetGameCashCurrency(string cash)
        {
            DebugHelper.Log("Cash Game Currency Add From Notification is : " + cash);
            torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.Cash += int.Parse(cash);
        }

        public static void SetGameCurrency(string gold, string cash)
        {
            DebugHelper.Log("Gold&cash Game Currency Add From Notification is : " + gold + "&" + cash);
            // Gold is added before cash is parsed, so if the cash string is bad, the gold has
            // already been added.
            torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.Gold += int.Parse(gold);
            torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.Cash += int.Parse(cash);
        }
    }
}
