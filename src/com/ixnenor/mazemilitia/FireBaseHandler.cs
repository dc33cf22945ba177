using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Messaging;
using Firebase;
using torrelio.ui.mazemilitia;
using I2.Loc;
using Ixnenor.MazeMilitia.Gameplaycode;
using com.clans.server;
using com.clans.UI;
using com.clans.support;
using MovementEffects;

namespace com.ixnenor.mazemilitia
{
    public class FireBaseHandler : MonoBehaviour
    {
        public static FireBaseHandler Instance;
        private string m_Token;

        Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
        public string Token
        {
            get { return m_Token; }
            set { m_Token = value; }
        }

        private string androidtopic= "android";
        private string iostopic= "ios";
        private string _requestType;
        private string _clanId;
        private string _uId;
        private string _roomName;
        private string _clanTimer;
        private string _kickme;

        //For User Status
        private string usertoken;
        private string handshakeValue;
        private string isopen;
        private string photonRoomName;
        private string playersCount;
        private string mapName;
        private string uid;
        private string handshakenumber;

        //For Game Play Request
        private string roomname;
        private string username;
        private string playmode;
        private string data;
        private string region;
        private string gold;
        private string cash;
        private string diamond;
        private string title;
        private string subtitle;
        private string newversion;
        private static bool _isStartedOnce;
        private bool _isDataChanged;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            if (!_isStartedOnce)
            {
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus != Firebase.DependencyStatus.Available)
                {
                    FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
                    {
                        dependencyStatus = FirebaseApp.CheckDependencies();
                        if (dependencyStatus == Firebase.DependencyStatus.Available)
                        {
                            InitializeFirebase();
                        }
                        else
                        {
                            DebugHelper.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
                        }
                    });
                }
                else
                {
                    InitializeFirebase();
                }
            }
        }

        private void InitializeFirebase()
        {
            FirebaseMessaging.MessageReceived += OnMessageReceived;
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            if (PlayerPrefs.GetInt("fireBaseTopic", 0) == 0)
            {
                PlayerPrefs.SetInt("fireBaseTopic", 1);
                FirebaseMessaging.Subscribe(androidtopic);
            }
            UpdateChecker.Instance.GetRemoteData();
            _isStartedOnce = true;
        }

        public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            _isDataChanged = false;
            // A quick fetch takes the uid of its own message only, never one a handshake answer left.
            _uId = null;
            if (e.Message.Data.Count > 0)
            {
                foreach (KeyValuePair<string, string> iter in e.Message.Data)
                {
                    DebugHelper.Log("  " + iter.Key + ": " + iter.Value);
                    //game play request
                    if (iter.Key == "roomregion")
                    {
                        data = iter.Value;
                        if (!string.IsNullOrEmpty(data))
                        {
                            string[] pieces = data.Split(',');
                            roomname = pieces[0];
                            playmode = NetworkManager.Instance.GetGameModeFromRoomName(roomname);
                            region = pieces[1];
                            DebugHelper.Log("Retrieved region in FCM Request : " + region);
                        }
                    }
                    if (iter.Key == "username")
                    {
                        username = iter.Value;
                    }
                    if (!string.IsNullOrEmpty(roomname) && !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(playmode) && !string.IsNullOrEmpty(region))
                    {
                        FBAppRequestReader.Instance.ReadFCMRequest(roomname, username, playmode, region);
                        roomname = null;
                        username = null;
                        region = null;
                        playmode = null;
                    }

                    //Quick Join
                    if (iter.Key == "req")
                    {
                        _requestType = iter.Value;
                    }
                    if (iter.Key == "clanid")
                    {
                        _clanId = iter.Value;
                    }
                    if (!string.IsNullOrEmpty(_requestType) && !string.IsNullOrEmpty(_clanId) && ClanManager.Instance != null)
                    {
                        ClanManager.Instance.MyClanId = _clanId;
                        ClanManager.Instance.StopQuickJoin(UserProfileInfo.Uid);
                        UIManager.Instance.clanPanel.headerButtonPanel.CheckForClanJoin();
                        UIManager.Instance.clanPanel.ChangeClanPanels(false, true, false, false);
                        UIManager.Instance.clanPanel.joinClanPanel.SetQuickJoinButtonText("Quick Join");
                        _clanId = null;
                        _requestType = null;
                        DebugHelper.Log("Quick Join Success From Notification");
                    }

                    //Quick Fetch
                    if (iter.Key == "uid")
                    {
                        _uId = iter.Value;
                    }
                    if (!string.IsNullOrEmpty(_requestType) && !string.IsNullOrEmpty(_uId) && ClanManager.Instance != null)
                    {
                        UIManager.Instance.clanPanel.myClanWarPanel.CheckForMemberWhenQuickFetchingPlayer(_uId);
                        _uId = null;
                        uid = null;
                        _requestType = null;
                        DebugHelper.Log("Quick Fetch Success From Notification");
                    }

                    //Clan War Start
                    if (iter.Key == "roomname")
                    {
                        _roomName = iter.Value;
                    }
                    if (!string.IsNullOrEmpty(_requestType) && !string.IsNullOrEmpty(_roomName) && ClanManager.Instance != null)
                    {
                        UIManager.Instance.clanPanel.myClanWarPanel.StartWarRoom(_roomName);
                        PlayerPrefs.SetString("ClanRoomname", _roomName);
                        _roomName = null;
                        _requestType = null;
                        DebugHelper.Log("Start War Success From Notification");
                    }

                    //Set Clan War Timer
                    if (iter.Key == "clantime")
                    {
                        _clanTimer = iter.Value;
                    }
                    if (!string.IsNullOrEmpty(_requestType) && !string.IsNullOrEmpty(_clanTimer) && ClanManager.Instance != null)
                    {
                        ClanTimer.Instance.SetClanTimerFromUniversalTime(_clanTimer);
                        _requestType = null;
                        _clanTimer = null;
                        DebugHelper.Log("Clan Timer Success From Notification");
                    }

                    //Kick From Clan
                    if (iter.Key == "kickme")
                    {
                        _kickme = iter.Value;
                    }
                    if (!string.IsNullOrEmpty(_requestType) && !string.IsNullOrEmpty(_kickme) && ClanManager.Instance != null)
                    {
                        ClanManager.Instance.MyClanId = null;
                        UIManager.Instance.clanPanel.headerButtonPanel.CheckForClanJoin();
                        UIManager.Instance.clanPanel.ChangeClanPanels(true, false, false, false);
                        _requestType = null;
                        _kickme = null;
                        DebugHelper.Log("Kick Me Success From Notification");
                    }

                    //User Status
                    if (iter.Key == "usertoken")
                    {
                        usertoken = iter.Value;
                    }
                    if (iter.Key == "handshake")
                    {
                        handshakeValue = iter.Value;
                    }
                    if (!string.IsNullOrEmpty(usertoken) && !string.IsNullOrEmpty(handshakeValue))
                    {
                        DebugHelper.Log("Online Status Request Sent to: " + usertoken + " with handshake: " + handshakeValue);
                        SendToDB.Instance.UserStatusResponse(usertoken, handshakeValue, "false");
                        usertoken = null;
                        handshakeValue = null;
                    }

                    //handshake response
                    if (iter.Key == "uid")
                    {
                        uid = iter.Value;
                    }
                    if (iter.Key == "handshakenumber")
                    {
                        handshakenumber = iter.Value;
                    }
                    if (iter.Key == "isopen")
                    {
                        isopen = iter.Value;
                    }
                    if (iter.Key == "room")
                    {
                        photonRoomName = iter.Value;
                    }
                    if (iter.Key == "players")
                    {
                        playersCount = iter.Value;
                    }
                    if (iter.Key == "mapid")
                    {
                        mapName = iter.Value;
                    }

                    //Claim Reward
                    if (iter.Key == "gold")
                    {
                        gold = iter.Value;
                    }
                    if (iter.Key == "cash")
                    {
                        cash = iter.Value;
                    }
                    if (iter.Key == "diamond")
                    {
                        diamond = iter.Value;
                    }
                    if (iter.Key == "title")
                    {
                        title = iter.Value;
                    }
                    if (iter.Key == "subtitle")
                    {
                        subtitle = iter.Value;
                    }
                }

                //give reward once the main menu manager is instantiated
                Timing.RunCoroutine(RewardGiver());
            }
        }

        /// <summary>Forgets the friends' online-status answers received so far, so none is taken for a later request's.</summary>
        public void ClearEverything()
        {
            uid = handshakenumber = isopen = photonRoomName = playersCount = mapName = null;
        }

        IEnumerator<float> RewardGiver()
        {
            while (MainMenuManager.Instance == null)
            {
                yield return 0;
                yield return 0;
                yield return 0;
                yield return 0;
                yield return 0;
            }

            if (!string.IsNullOrEmpty(cash) || !string.IsNullOrEmpty(gold) || !string.IsNullOrEmpty(diamond))
            {
                int _cash = (!string.IsNullOrEmpty(cash)) ? int.Parse(cash) : -1;
                int _gold = (!string.IsNullOrEmpty(gold)) ? int.Parse(gold) : -1;
                int _diamond = (!string.IsNullOrEmpty(diamond)) ? int.Parse(diamond) : -1;
                MainMenuManager.Instance.rewardFromServerPopup.OpenRewardFromServerPopup(title, subtitle, _cash, _gold, _diamond);
            }

            gold = string.Empty;
            cash = string.Empty;
            diamond = string.Empty;
            title = string.Empty;
            subtitle = string.Empty;
        }

        public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
        {
            DebugHelper.Log("Received Registration Token: " + token.Token);
            Token = token.Token;
            SendToDB.Instance.fcmToken = token.Token;
        }
    }
}
