/*
 * Builds the friend rows of the online invite or join screen from the two saved friend lists and
 * keeps them in step with search. OnEnable shows the chosen mode and map, then calls
 * SetFriendList, which picks the row prefab by whether the join panel is active and adds playing
 * friends before invitable friends. Each list is sorted by FPriority and capped at ten. Each row
 * is filled by SetFriendData, which uses the friend's Photon FriendInfo for status and room. On
 * the join screen, rows go into random free child slots of content and friends sharing a room
 * yield one row; elsewhere rows are appended. Sending invites raises the saved priorities of the
 * selected friends and hands the list to SendToDB.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using torrelio.ui.mazemilitia;

namespace com.ixnenor.mazemilitia
{
    public class OnlineInviteFriendPanel : MonoBehaviour
    {
        [Header("References")]
        public Image selectedMode;
        public Text selectedModeName;
        public Image selectedMap;
        public Text selectedMapName;
        public Text regionText;
        public GameObject InvitableFriendPrefab;
        public GameObject PlayWithFriend;
        public Transform content;
        public InputField SerachBar;
        public Button ClearSearch;

        /// <summary>
        /// Raised by one on each SetGameFriend call and reset to 0 once it passes 100, so it stays
        /// within 0 to 100; SendOnlineStatusRequest sends its text form.
        /// </summary>
        public int handshakenumber;
        /// <summary>
        /// Child index of content picked for the most recent join-screen row.
        /// </summary>
        private int childNo;
        private GameObject rowPrefab;
        private Atlas playerListAtlas;
        private Atlas commonUI;
        /// <summary>
        /// Search text read in OnSearch and matched as a name prefix in ProcessFriendList.
        /// </summary>
        private string input;

        [Header("Arrays")]
        public List<string> CurrentSelectedFCMFriend = new List<string>();
        /// <summary>
        /// Ids of playing friends that had a Photon status record when their row was filled.
        /// </summary>
        public List<string> OnlineUserStatusFriend = new List<string>();
        List<string> RequestedPlayerList = new List<string>();

        /// <summary>
        /// Rows made by SetFriendList, kept so DestroyFriendRows can remove them; search rows are
        /// kept apart in searchFriendList.
        /// </summary>
        private List<GameObject> friendRows = new List<GameObject>();
        public Dictionary<string, string> waitingFriends = new Dictionary<string, string>();
        /// <summary>
        /// Child indexes of content that already hold a join-screen row, so no two rows share a
        /// slot.
        /// </summary>
        private List<int> takenSlots = new List<int>();
        /// <summary>
        /// Rooms already shown on the join screen, so only the first friend found in a given room
        /// gets a row.
        /// </summary>
        private List<string> roomNames = new List<string>();
        /// <summary>
        /// Rows made by ProcessFriendList, destroyed only by ClearSearchBar.
        /// </summary>
        private List<GameObject> searchFriendList = new List<GameObject>();
        /// <summary>
        /// Ids already given a search row, so a friend found in both saved lists shows once.
        /// </summary>
        private List<string> searchFriendID = new List<string>();

        /// <summary>
        /// Sets up the header and the list each time the panel is shown; the join-screen check
        /// decides both the logged screen view and whether the back button is rebound.
        /// </summary>
        private void OnEnable()
        {
            if(UIManager.Instance.online_JoinGamePanel.gameObject.activeInHierarchy){
                Analytics.LogScreenView("OnlineJoin");
            }
            
            if (selectedMode != null)
            {
                // Atlases load only when selectedMode is assigned, and the map block below also
                // uses playerListAtlas, so selectedMode must be set whenever selectedMap is.
                playerListAtlas = AtlasManager.Instance.LoadAtlasAtPath("GUI/MultiPlayer/PlayerList");
                commonUI = AtlasManager.Instance.LoadAtlasAtPath("GUI/MultiPlayer/CommonUI");

                string mode = GameModeManager.Instance.GameMode.ToString();
                selectedModeName.text = string.Empty + mode;
                commonUI.AssignSprite(selectedMode, mode);
            }

            if (selectedMap != null)
            {
                string mapName = GameManager.Instance.Mazename;
                // If "Maze" occurs anywhere in the name, the last four characters are cut:
                // "ForestMaze" has length 10, so Remove(6, 4) leaves "Forest", shown as "FOREST".
                // That upper-case name is also the sprite name looked up in the atlas.
                int mazeIndex = mapName.IndexOf("Maze");
                if (mazeIndex > -1)
                {
                    mapName = mapName.Remove(mapName.Length - "Maze".Length, "Maze".Length).ToUpper();
                }
                else
                {
                    mapName = mapName.ToUpper();
                }
                selectedMapName.text = string.Empty + mapName;

                playerListAtlas.AssignSprite(selectedMap, mapName);
            }

            if(ClearSearch != null)
                ClearSearch.gameObject.SetActive(false);

            // Rows are built before the back action is bound, and SetRowPrefab inside it reads the
            // same join-panel state as the check below.
            SetFriendList();
            if(UIManager.Instance.online_JoinGamePanel.gameObject.activeInHierarchy)
                backButtonProcess();
            
            // Marks the invite panel as open; onSendButtonDisable reads this flag to choose how to
            // close.
            UIManager.Instance.online_playerListPanel.isInvitePanelEnable = true;
        }

        /// <summary>
        /// Releases atlases and destroys rows, then deactivates, which runs OnDisable. That also
        /// destroys the search rows, and its DestroyFriendRows pass finds the lists already empty.
        /// </summary>
        public void DisableInUi()
        {
            if (selectedMode != null)
            {
                AtlasManager.Instance.RemoveAtlas("GUI/MultiPlayer/PlayerList");
                AtlasManager.Instance.RemoveAtlas("GUI/MultiPlayer/CommonUI");
            }
            DestroyFriendRows();
            MainMenuManager.Instance.EnableBackButton(true);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Binds the back button to close this panel and reopen the create/join panel; OnEnable
        /// calls it only on the join screen.
        /// </summary>
        void backButtonProcess()
        { 
            MainMenuManager.Instance.SetBackButtonPressEvent(() => {
                DisableInUi();
                UIManager.Instance.online_CreateJoinPanel.EnableInUi();
             
            },true);
        }
        
            
        
        /// <summary>
        /// Runs on every deactivation, including the one at the end of DisableInUi. It clears
        /// search rows and friend rows through ClearSearchBar and empties the selection and status
        /// lists, so the next OnEnable starts from empty lists.
        /// </summary>
        void OnDisable()
        {
            // Resets the pre-online status flag and handler kept by other managers while this
            // panel was open.
            MainMenuManager.Instance.checkPreOnlineStatus = false;
            UIManager.Instance.online_preStatusHandler.ClearEverything();
            
            if(SerachBar != null)
                SerachBar.text = null;

            ClearSearchBar();
            OnlineUserStatusFriend.Clear();
            RequestedPlayerList.Clear();
            CurrentSelectedFCMFriend.Clear();
            friendRows.Clear();
            takenSlots.Clear();            
            roomNames.Clear();
        }

        /// <summary>
        /// Must run before any row is instantiated, including search rows in ProcessFriendList,
        /// because it sets rowPrefab, the prefab each row is made from.
        /// </summary>
        void SetRowPrefab()
        {
            bool isJoinGamePanelScreen = UIManager.Instance.online_JoinGamePanel.gameObject.activeInHierarchy;
            if (isJoinGamePanelScreen)
            {
                rowPrefab = PlayWithFriend;
            }
            else
            {
                rowPrefab = InvitableFriendPrefab;
            }
        }

        /// <summary>
        /// Playing friends are added first, so on the join screen they take random slots before
        /// invitable friends do.
        /// </summary>
        void SetFriendList()
        {
            SetRowPrefab();
            SetGameFriend();
            SetInvitableFriend();
        }

        /// <summary>
        /// Shows the guest picture at once and swaps in the fetched picture when the callback
        /// arrives. The callback rechecks row because the row may be destroyed first. Only playing
        /// friends get Photon status, and only those with a status record are added to
        /// OnlineUserStatusFriend.
        /// </summary>
        void SetFriendData(InvitableFriendToggle row, Friend friend, FriendType friendType)
        {
            FriendInfo playerOnlineStatus = null;
            row.fid = friend.FId;
            row.fname = friend.FName;
            // OnInviteAllButtonClicked uses this flag to pick out playing friends.
            row.isGameInstalled = friendType == FriendType.Playing;

            if (row.profilePic != null)
            {
                row.profilePic.texture = UserProfileInfo.GuestPicture;
            }
            if (friendType == FriendType.Playing)
            {
                // Playing friends get a picture built from their id with MyFB's query, asked at
                // size 16 by 16; invitable friends use their stored FPicURL instead.
                row.url = MyFB.Instance.GetPictureQuery(friend.FId, 16, 16);
                playerOnlineStatus = GetFriendOnlineStatus(friend.FId);
                if (playerOnlineStatus != null)
                {
                    DebugHelper.Log("Status Not Null For : " + playerOnlineStatus.Name);
                }
                row.fpriority = friend.FPriority;
                // Tells the row whether it is shown on the join screen rather than the invite
                // screen.
                row.iWantToJoinMyFriend = UIManager.Instance.online_JoinGamePanel.gameObject.activeInHierarchy;
                FBProfilePicture.GetProfilePictureByGraphUrl(row.url, (pic) => 
                {
                    if (row != null && row.profilePic != null)
                    {
                        if (pic != null) {
                            row.profilePic.texture = pic;
                        }
                        else{
                            row.profilePic.texture = UserProfileInfo.GuestPicture;
                        }
                            
                    }
                });
                

                if (playerOnlineStatus != null)
                {
                    if (row.statusText != null)
                    {
                        row.StatusString = playerOnlineStatus.IsOnline ? "ONLINE" : "OFFLINE";
                    }
                    // Room name and game mode are set only when the friend is in a room with a
                    // non-empty name; otherwise the row keeps whatever roomName and gameType it
                    // had.
                    if (playerOnlineStatus.IsInRoom && !string.IsNullOrEmpty(playerOnlineStatus.Room))
                    {
                        DebugHelper.Log("Received room :" + playerOnlineStatus.Room);
                        row.roomName = playerOnlineStatus.Room;
                        row.gameType = NetworkManager.Instance.GetGameModeFromRoomName(playerOnlineStatus.Room);
                    }
                    OnlineUserStatusFriend.Add(row.fid);
                }
                else{
                    if (row.statusText != null)
                    {
                        row.StatusString = "OFFLINE";
                    }
                }
            }
            else
            {
                row.url = friend.FPicURL;
                FBProfilePicture.GetProfilePictureByWebUrl(row.url, (pic) =>
                {
                    if (row != null && row.profilePic != null)
                    {
                        if (pic != null)
                            row.profilePic.texture = pic;
                        else
                            row.profilePic.texture = UserProfileInfo.GuestPicture;
                    }
                });
                if (row.statusText != null)
                {
                    row.StatusString = "INVITE";
                }
            }

            
            // Called after every field above is set, so the row can read them all.
            row.StartSetData();
        }

        /// <summary>
        /// Linear scan of PhotonNetwork.Friends for an entry whose Name equals fid. It returns the
        /// first match, or null when the list is null or nothing matches.
        /// </summary>
        public FriendInfo GetFriendOnlineStatus(string fid)
        {
            if (PhotonNetwork.Friends != null)
            {
                for (int j = 0; j < PhotonNetwork.Friends.Count; j++)
                {
                    if (fid == PhotonNetwork.Friends[j].Name)
                    {
                        return PhotonNetwork.Friends[j];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sorts by FPriority from high to low and walks at most the first ten: with 14 friends
        /// only indexes 0 to 9 are tried. A friend skipped on the join screen still uses one of the
        /// ten turns, so fewer than ten rows can appear. OrderByDescending is stable, so friends
        /// with equal priority keep their saved order.
        /// </summary>
        public void SetFriendList(Friend[] Friends, FriendType friendType)
        {
            Friends = Friends.OrderByDescending(friend => friend.FPriority).ToArray();
            int playerCount = 0;
            if (Friends.Length > 10)
            {
                playerCount = 10;
            }
            else
            {
                playerCount = Friends.Length;
            }
            for (int i = 0; i < playerCount; i++)
            {
                FriendInfo playerOnlineStatus = null;
                // Status is looked up only on the join screen; there, friends whose room name
                // contains "Pu_1" get no row.
                if (UIManager.Instance.online_JoinGamePanel.gameObject.activeInHierarchy)
                {
                    playerOnlineStatus = GetFriendOnlineStatus(Friends[i].FId);
                    if (playerOnlineStatus != null)
                    {
                        DebugHelper.Log("id :" + playerOnlineStatus.Name + "RoomName" + playerOnlineStatus.Room + " : " + playerOnlineStatus.IsInRoom);
                        if (playerOnlineStatus.Room.Contains("Pu_1"))
                        {
                            continue;
                        }
                    }
                }
                GameObject rowObject;

                if (UIManager.Instance.online_JoinGamePanel.gameObject.activeInHierarchy)
                {
                    // Only friends with a non-empty room are checked against roomNames; friends
                    // without a room always get a row.
                    if (playerOnlineStatus != null && !string.IsNullOrEmpty(playerOnlineStatus.Room))
                    {
                        if (roomNames.Contains(playerOnlineStatus.Room))
                            continue;

                        roomNames.Add(playerOnlineStatus.Room);
                    }

                    // Picks an unused slot at random. content needs at least as many children as
                    // cards placed across both lists, because takenSlots is only cleared in
                    // DestroyFriendRows.
                    childNo = UnityEngine.Random.Range(0, content.childCount);
                    while (takenSlots.Contains(childNo))
                    {
                        childNo = UnityEngine.Random.Range(0, content.childCount);
                    }
                    takenSlots.Add(childNo);
                    rowObject = Instantiate(rowPrefab, content.GetChild(childNo), false);
                    // Centres the row inside its chosen slot.
                    rowObject.GetComponent<RectTransform>().anchoredPosition = Constants.vector3Zero;

                }
                else
                {
                    // Off the join screen, rows are appended under content in sorted order;
                    // SetParent repeats the same parent with worldPositionStays false.
                    rowObject = Instantiate(rowPrefab, this.content.transform, false);
                    rowObject.transform.SetParent(this.content.transform, false);
                }

                friendRows.Add(rowObject);
                InvitableFriendToggle row = rowObject.GetComponent<InvitableFriendToggle>();
                // The row is tracked in friendRows before its data is set, so a later
                // DestroyFriendRows removes it even if filling it fails.
                SetFriendData(row, Friends[i], friendType);
            }
        }

        /// <summary>
        /// Bumps handshakenumber even when no saved file exists, in which case it returns without
        /// adding rows.
        /// </summary>
        private void SetGameFriend()
        {
            handshakenumber = handshakenumber + 1;
            if (handshakenumber > 100)
                handshakenumber = 0;

            FBFriendsData friendList = null;
            if (FBFriendsData.IsFileExists())
            {
                friendList = FBFriendsData.Load();
            }
            else
            {
                return;
            }

            SetFriendList(friendList.Friends, FriendType.Playing);
        }

        /// <summary>
        /// Like SetGameFriend, but for invitable friends and without touching handshakenumber.
        /// </summary>
        private void SetInvitableFriend()
        {
            FBInvitableFriendsData inviteFriendList = null;
            if (FBInvitableFriendsData.isFileExists())
            {
                inviteFriendList = FBInvitableFriendsData.Load();
            }
            else
            {
                return;
            }

            SetFriendList(inviteFriendList.Friends, FriendType.Invitable);
        }

        private void SendOnlineStatusRequest()
        {
            RequestedPlayerList = OnlineUserStatusFriend;
            SendToDB.Instance.OnlinePlayerList = OnlineUserStatusFriend;
            SendToDB.Instance.UserStatusRequest(handshakenumber.ToString());

            OnlineUserStatusFriend.Clear();


        }

        /// <summary>
        /// When disabling in panel, remove all friend object
        /// </summary>
        private void DestroyFriendRows()
        {
            for (int i = 0; i < friendRows.Count; i++)
            {
                Destroy(friendRows[i].gameObject);
            }
            friendRows.Clear();
            takenSlots.Clear();
            roomNames.Clear();
            // Moves content back to its start position so a rebuilt list is not left scrolled.
            content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }

        //Updated Priority
        private void SetPlayerPriority()
        {
            FBFriendsData savedFriendsList = null;
            if (FBFriendsData.IsFileExists())
            {
                savedFriendsList = FBFriendsData.Load();
            }
            else
            {
                return;
            }

            FBInvitableFriendsData savedInvitableFriendsList = null;
            if (FBInvitableFriendsData.isFileExists())
            {
                savedInvitableFriendsList = FBInvitableFriendsData.Load();
            }
            else
            {
                return;
            }

            for (int i = 0; i < CurrentSelectedFCMFriend.Count; i++)
            {
                for (int j = 0; j < savedFriendsList.Friends.Length; j++)
                {
                    if (savedFriendsList.Friends[j].FId == CurrentSelectedFCMFriend[i])
                    {
                        savedFriendsList.Friends[j].FPriority++;
                    }
                }
                for (int j = 0; j < savedInvitableFriendsList.Friends.Length; j++)
                {
                    if (savedInvitableFriendsList.Friends[j].FId == CurrentSelectedFCMFriend[i])
                    {
                        savedInvitableFriendsList.Friends[j].FPriority++;
                    }
                }
            }
            savedFriendsList.Save(savedFriendsList);
            savedInvitableFriendsList.Save(savedInvitableFriendsList);
        }

        /// <summary>
        /// Does nothing when the device is offline; otherwise it starts the friend fetch and a
        /// coroutine that rebuilds the list once the fetch ends.
        /// </summary>
        public void OnClickSyncFriendsList()
        {
            if (InternetConnectionChecker.IsDeviceConnectedToNetwork())
            {
                MyFB.Instance.GetFriends();
                Timing.RunCoroutine(WaitForFriendDataSync());
            }
        }

        /// <summary>
        /// Polls MyFB's gettingFriendsInfo, waiting two frames between checks. Once the fetch ends,
        /// it hides the clear button and rebuilds the unfiltered list from the saved files.
        /// </summary>
        IEnumerator<float> WaitForFriendDataSync()
        {
            while (MyFB.Instance.gettingFriendsInfo)
            {
                yield return 0f;
                yield return 0f;
            }

            if(ClearSearch != null)
                ClearSearch.gameObject.SetActive(false);

            SearchInputFieldCleared();
        }

        /// <summary>
        /// With the text emptied, OnSearch takes its empty-input branch and restores the full list.
        /// </summary>
        public void OnClearSearchBarButtonClicked()
        {
            if (SerachBar != null)
                SerachBar.text = null;
            OnSearch();
        }

        /// <summary>
        /// Does nothing when no friend is picked. Priorities are saved before the list is handed to
        /// SendToDB and the request is sent.
        /// </summary>
        public void OnSendButtonClicked()
        {
            if (CurrentSelectedFCMFriend.Count > 0)
            {
                SetPlayerPriority();
                SendToDB.Instance.GCMplayerList = CurrentSelectedFCMFriend;
                SendToDB.Instance.OnPlayerRequest();
                onSendButtonDisable();
            }
        }

        /// <summary>
        /// The close runs in the callback given to StartFadeInOut. When the invite flag is set, it
        /// reopens the player list panel and closes this one. Otherwise it tweens the player list
        /// panel's alpha to 1 over 0.5 seconds, closes this panel when the tween ends and clears
        /// the flag.
        /// </summary>
        public void onSendButtonDisable()
        {
            ScreenFader.Instance.StartFadeInOut(0.1f, 0.5f, null, () =>
            {
                if (UIManager.Instance.online_playerListPanel.isInvitePanelEnable)
                {
                    UIManager.Instance.online_playerListPanel.OnEnableInUI();
                    DisableInUi();
                }
                else
                {
                    LeanTween.alpha(UIManager.Instance.online_playerListPanel.GetComponent<RectTransform>(), 1f, 0.5f)
                        .setOnComplete(() =>
                        {
                            DisableInUi();
                        });
                    UIManager.Instance.online_playerListPanel.isInvitePanelEnable = false;
                }

            }, null);
        }

        public void OnCancelButtonClicked()
        {
            CurrentSelectedFCMFriend.Clear();
        }

        /// <summary>
        /// Flips each playing friend's toggle rather than turning it on, so a second press undoes
        /// the first and a mix of on and off rows stays mixed. OnToggleChanged is called by hand
        /// after each flip.
        /// </summary>
        public void OnInviteAllButtonClicked()
        {
            InvitableFriendToggle[] allChildren = content.transform.GetComponentsInChildren<InvitableFriendToggle>();
            List<InvitableFriendToggle> onlyPlayingFriends = new List<InvitableFriendToggle>();
            for (int j = 0; j < allChildren.Length; j++)
            {
                if (allChildren[j].isGameInstalled)
                {
                    onlyPlayingFriends.Add(allChildren[j]);
                }
            }
            for (int r = 0; r < onlyPlayingFriends.Count; r++)
            {
                onlyPlayingFriends[r].toggle.isOn = !onlyPlayingFriends[r].toggle.isOn;
                onlyPlayingFriends[r].OnToggleChanged();
            }
            onlyPlayingFriends.Clear();
            allChildren = null;
        }

        /// <summary>
        /// Case-insensitive prefix search on friend names over both saved lists. ClearSearchBar
        /// first removes earlier search rows and the normal list. Search rows live in
        /// searchFriendList, so the DestroyFriendRows call after it leaves them in place.
        /// </summary>
        public void OnSearch()
        {
            if(SerachBar != null)
                input = SerachBar.text;
            if (!string.IsNullOrEmpty(input))
            {
                if(ClearSearch != null)
                    ClearSearch.gameObject.SetActive(true);
                    
                ClearSearchBar();
                FBFriendsData friendList = FBFriendsData.Load();
                ProcessFriendList(friendList.Friends, FriendType.Playing);
                FBInvitableFriendsData inviteFriendList = FBInvitableFriendsData.Load();
                ProcessFriendList(inviteFriendList.Friends, FriendType.Invitable);
                DestroyFriendRows();
            }
            else
            {
                SearchInputFieldCleared();
            }
        }

        /// <summary>
        /// Hides the clear button, removes search and normal rows, then rebuilds the full list;
        /// SetFriendList picks the row prefab again.
        /// </summary>
        void SearchInputFieldCleared()
        {
            if(ClearSearch != null)
                ClearSearch.gameObject.SetActive(false);
            ClearSearchBar();
            SetFriendList();
        }

        /// <summary>
        /// Destroys the search rows, forgets their ids, then removes the normal rows through
        /// DestroyFriendRows.
        /// </summary>
        void ClearSearchBar()
        {
            for (int k = 0; k < searchFriendList.Count; k++)
            {
                Destroy(searchFriendList[k].gameObject);
            }
            searchFriendList.Clear();
            searchFriendID.Clear();
            DestroyFriendRows();
        }

        /// <summary>
        /// Unlike SetFriendList, there is no ten-row cap, no sorting and no slot placement: every
        /// match is appended under content in saved order. For example, input "jo" matches "John"
        /// and "JOANNA". Because ids seen earlier are skipped and playing friends are searched
        /// first, a friend in both lists keeps the Playing row. It uses the rowPrefab chosen at the
        /// last SetRowPrefab call.
        /// </summary>
        void ProcessFriendList(Friend[] Friends, FriendType friendType)
        {
            for (int i = 0; i < Friends.Length; i++)
            {
                if (Friends[i].FName.StartsWith(input, System.StringComparison.OrdinalIgnoreCase))
                {
                    if (!searchFriendID.Contains(Friends[i].FId))
                    {
                        searchFriendID.Add(Friends[i].FId);
                        GameObject rowObject = Instantiate(rowPrefab, this.content.transform, false);
                        searchFriendList.Add(rowObject);
                        rowObject.transform.SetParent(this.content.transform, false);
                        InvitableFriendToggle row = rowObject.GetComponent<InvitableFriendToggle>();
                        SetFriendData(row, Friends[i], friendType);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses how SetFriendData fills a row: Playing rows get a picture from the friend id
        /// plus Photon status, while Invitable rows get a picture from a stored URL and the
        /// "INVITE" label.
        /// </summary>
        public enum FriendType
        {
            Playing = 0,
            Invitable = 1
        }
    }
}
