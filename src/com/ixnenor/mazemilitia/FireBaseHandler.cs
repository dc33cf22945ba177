/*
 * Turns Firebase Cloud Messaging pushes into game actions: play invitations, clan quick join and
 * quick fetch, clan war start and war timer, clan kicks, online-status pings and rewards from the
 * server. Start waits two frames and then, only once per process, checks the Firebase
 * dependencies; InitializeFirebase then hooks the message and token events. OnMessageReceived
 * walks the message's data pairs and keeps each value it recognises in a field. Whenever all the
 * fields an action needs are filled, it runs that action and clears them, so a value that never
 * completes an action carries over into later messages. Reward values are shown by RewardGiver
 * once the main menu exists, and the registration token is handed to SendToDB.
 */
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
        /// <summary>
        /// Set by the first instance to run Awake; a later instance does not replace it and is not
        /// destroyed here.
        /// </summary>
        public static FireBaseHandler Instance;
        private string m_Token;

        /// <summary>
        /// Stays UnavailableOther until Start checks the dependencies.
        /// </summary>
        Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
        public string Token
        {
            get { return m_Token; }
            set { m_Token = value; }
        }

        private string androidtopic= "android";
        private string iostopic= "ios";
        /// <summary>
        /// _requestType is shared by all the clan actions below. Whichever action first finds its
        /// own value set alongside it runs and clears it, so one "req" value triggers at most one
        /// clan action.
        /// </summary>
        private string _requestType;
        private string _clanId;
        private string _quickFetchUid;
        private string _roomName;
        private string _clanTimer;
        private string _kickme;

        //For User Status
        private string usertoken;
        /// <summary>
        /// Parts of a friend's online-status answer. They stay set across messages until
        /// ClearEverything resets them.
        /// </summary>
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
        private string roomRegion;
        private string region;
        private string gold;
        private string cash;
        private string diamond;
        private string title;
        private string subtitle;
        private string newversion;
        /// <summary>
        /// Static, so it survives new instances and scene loads, and a second handler's Start does
        /// not hook the Firebase events twice.
        /// </summary>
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
            // Firebase setup starts only after two frame ends have passed.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            if (!_isStartedOnce)
            {
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus != Firebase.DependencyStatus.Available)
                {
                    // After the fix attempt the status is checked again; if it is still not
                    // Available, only an error is logged and messaging is never hooked up.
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
            // The "fireBaseTopic" flag is set before Subscribe is called, so the topic
            // subscription is attempted only once per install, even if it fails.
            if (PlayerPrefs.GetInt("fireBaseTopic", 0) == 0)
            {
                PlayerPrefs.SetInt("fireBaseTopic", 1);
                FirebaseMessaging.Subscribe(androidtopic);
            }
            // Remote update data is requested only after the messaging events are hooked.
            UpdateChecker.Instance.GetRemoteData();
            // Set last, so if any earlier step throws, the flag stays false and the next Start
            // tries again.
            _isStartedOnce = true;
        }

        public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            _isDataChanged = false;
            // A quick fetch takes the uid of its own message only, never one a handshake answer left.
            _quickFetchUid = null;
            // A message without data changes nothing and does not start RewardGiver.
            if (e.Message.Data.Count > 0)
            {
                // Every completion check runs after every pair, so an action fires at the pair
                // that completes it, possibly together with values left over from earlier
                // messages.
                foreach (KeyValuePair<string, string> entry in e.Message.Data)
                {
                    DebugHelper.Log("  " + entry.Key + ": " + entry.Value);
                    //game play request
                    if (entry.Key == "roomregion")
                    {
                        // Expected as "room,region", the form SendToDB.OnPlayerRequest builds from
                        // the room name and the region code; for example "room1,eu" gives roomname
                        // "room1" and region "eu", and the play mode is worked out from the room
                        // name.
                        roomRegion = entry.Value;
                        if (!string.IsNullOrEmpty(roomRegion))
                        {
                            string[] pieces = roomRegion.Split(',');
                            roomname = pieces[0];
                            playmode = NetworkManager.Instance.GetGameModeFromRoomName(roomname);
                            region = pieces[1];
                            DebugHelper.Log("Retrieved region in FCM Request : " + region);
                        }
                    }
                    if (entry.Key == "username")
                    {
                        username = entry.Value;
                    }
                    // All four values must be set. They are cleared after the hand-off, so the
                    // next invitation needs all four again; if no play mode can be derived from
                    // the room name, the invitation never fires.
                    if (!string.IsNullOrEmpty(roomname) && !string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(playmode) && !string.IsNullOrEmpty(region))
                    {
                        FBAppRequestReader.Instance.ReadFCMRequest(roomname, username, playmode, region);
                        roomname = null;
                        username = null;
                        region = null;
                        playmode = null;
                    }

                    //Quick Join
                    if (entry.Key == "req")
                    {
                        _requestType = entry.Value;
                    }
                    if (entry.Key == "clanid")
                    {
                        _clanId = entry.Value;
                    }
                    // Quick join adopts the clan id, stops quick join for the local uid, refreshes
                    // the clan header, switches the clan panel to its second view and resets the
                    // button text. The check tests only ClanManager.Instance, yet
                    // UIManager.Instance is also used.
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
                    if (entry.Key == "uid")
                    {
                        _quickFetchUid = entry.Value;
                    }
                    // Also clears uid, the handshake copy of the same key, so that a quick fetch
                    // which fires on a later pair leaves no handshake uid behind.
                    if (!string.IsNullOrEmpty(_requestType) && !string.IsNullOrEmpty(_quickFetchUid) && ClanManager.Instance != null)
                    {
                        UIManager.Instance.clanPanel.myClanWarPanel.CheckForMemberWhenQuickFetchingPlayer(_quickFetchUid);
                        _quickFetchUid = null;
                        uid = null;
                        _requestType = null;
                        DebugHelper.Log("Quick Fetch Success From Notification");
                    }

                    //Clan War Start
                    if (entry.Key == "roomname")
                    {
                        _roomName = entry.Value;
                    }
                    if (!string.IsNullOrEmpty(_requestType) && !string.IsNullOrEmpty(_roomName) && ClanManager.Instance != null)
                    {
                        // The room name is also saved under "ClanRoomname" in PlayerPrefs.
                        UIManager.Instance.clanPanel.myClanWarPanel.StartWarRoom(_roomName);
                        PlayerPrefs.SetString("ClanRoomname", _roomName);
                        _roomName = null;
                        _requestType = null;
                        DebugHelper.Log("Start War Success From Notification");
                    }

                    //Set Clan War Timer
                    if (entry.Key == "clantime")
                    {
                        _clanTimer = entry.Value;
                    }
                    if (!string.IsNullOrEmpty(_requestType) && !string.IsNullOrEmpty(_clanTimer) && ClanManager.Instance != null)
                    {
                        // The clantime value goes to ClanTimer unchanged, as a universal-time
                        // string.
                        ClanTimer.Instance.SetClanTimerFromUniversalTime(_clanTimer);
                        _requestType = null;
                        _clanTimer = null;
                        DebugHelper.Log("Clan Timer Success From Notification");
                    }

                    //Kick From Clan
                    if (entry.Key == "kickme")
                    {
                        _kickme = entry.Value;
                    }
                    // A kick clears the clan id, refreshes the clan header and switches the clan
                    // panel to its first view.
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
                    if (entry.Key == "usertoken")
                    {
                        usertoken = entry.Value;
                    }
                    if (entry.Key == "handshake")
                    {
                        handshakeValue = entry.Value;
                    }
                    // Answers a friend's status ping through SendToDB.UserStatusResponse with
                    // isopen "false"; that reply adds the local Photon room details when the
                    // player is in a room.
                    if (!string.IsNullOrEmpty(usertoken) && !string.IsNullOrEmpty(handshakeValue))
                    {
                        DebugHelper.Log("Online Status Request Sent to: " + usertoken + " with handshake: " + handshakeValue);
                        SendToDB.Instance.UserStatusResponse(usertoken, handshakeValue, "false");
                        usertoken = null;
                        handshakeValue = null;
                    }

                    //handshake response
                    if (entry.Key == "uid")
                    {
                        // This runs after the quick-fetch check on the same pair, so a "uid" pair
                        // leaves this field set even if that check cleared it.
                        uid = entry.Value;
                    }
                    if (entry.Key == "handshakenumber")
                    {
                        handshakenumber = entry.Value;
                    }
                    if (entry.Key == "isopen")
                    {
                        isopen = entry.Value;
                    }
                    if (entry.Key == "room")
                    {
                        photonRoomName = entry.Value;
                    }
                    if (entry.Key == "players")
                    {
                        playersCount = entry.Value;
                    }
                    if (entry.Key == "mapid")
                    {
                        mapName = entry.Value;
                    }

                    //Claim Reward
                    if (entry.Key == "gold")
                    {
                        // Reward values are only collected during the walk; RewardGiver acts on
                        // them after it.
                        gold = entry.Value;
                    }
                    if (entry.Key == "cash")
                    {
                        cash = entry.Value;
                    }
                    if (entry.Key == "diamond")
                    {
                        diamond = entry.Value;
                    }
                    if (entry.Key == "title")
                    {
                        title = entry.Value;
                    }
                    if (entry.Key == "subtitle")
                    {
                        subtitle = entry.Value;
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
            // Each pass yields five times before checking for MainMenuManager again.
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
                // A missing amount is passed as -1. For example, if only gold "50" arrived, the
                // popup gets cash -1, gold 50 and diamond -1. int.Parse throws on anything that is
                // not a whole number.
                int cashReward = (!string.IsNullOrEmpty(cash)) ? int.Parse(cash) : -1;
                int goldReward = (!string.IsNullOrEmpty(gold)) ? int.Parse(gold) : -1;
                int diamondReward = (!string.IsNullOrEmpty(diamond)) ? int.Parse(diamond) : -1;
                MainMenuManager.Instance.rewardFromServerPopup.OpenRewardFromServerPopup(title, subtitle, cashReward, goldReward, diamondReward);
            }

            // Reset to empty so that a later message without reward keys shows no popup; the title
            // and subtitle are reset as well.
            gold = string.Empty;
            cash = string.Empty;
            diamond = string.Empty;
            title = string.Empty;
            subtitle = string.Empty;
        }

        public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
        {
            DebugHelper.Log("Received Registration Token: " + token.Token);
            // The copy in SendToDB.fcmToken is the value that SendUserDataToServer compares with
            // the "fcmToken" saved in PlayerPrefs.
            Token = token.Token;
            SendToDB.Instance.fcmToken = token.Token;
        }
    }
}
