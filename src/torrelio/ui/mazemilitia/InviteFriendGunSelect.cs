/*
 * Lists invitable friends from saved data as rows under content, and supports a case-insensitive
 * prefix search. It can flip every row's toggle and sends invites for the ids in fidlist.
 * Full-list rows and search rows are tracked in separate lists, and every rebuild destroys both
 * before making new rows. Each successful invite is rewarded in cash or gold, depending on
 * isCashGold.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.ixnenor.mazemilitia;

namespace torrelio.ui.mazemilitia
{
    public class InviteFriendGunSelect : MonoBehaviour
    {
        /// <summary>
        /// Rows built from the full friend list. Search results are kept in searchFriendList.
        /// </summary>
        private List<GameObject> listOfFriens = new List<GameObject>();
        [HideInInspector]
        public List<string> fidlist = new List<string>();
        public GameObject InitObject;

        public Transform content;

        public InputField SerachBar;

        /// <summary>
        /// Reward per successful request: getCashValue when isCashGold is true, otherwise
        /// getGoldValue.
        /// </summary>
        public int getCashValue = 5;

        public int getGoldValue = 1;
		public Text cashGoldText;
        /// <summary>
        /// Chooses the reward currency and is passed to each row's ImageEnableManage.
        /// </summary>
        public bool isCashGold;

        /// <summary>
        /// The last search text. If SerachBar is null, the previous value is kept.
        /// </summary>
        string input;

        public Button ClearSearch;

        //Search List Operation
        private List<GameObject> searchFriendList = new List<GameObject>();
        /// <summary>
        /// Friend ids already shown in the current search, so that the same id never gets two rows.
        /// </summary>
        private List<string> searchFriendID = new List<string>();
        //Search List End

        private void OnEnable()
        {
            // Rows are rebuilt on every enable. OnDisable destroys the full-list and search rows.
            InviteFriend();
            ClearSearch.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            clearAllFriendListObject();
            ClearSearchBar();
        }

        public void InviteFriend()
        {
            FBInvitableFriendsData invitableFriends = null;
            // With no saved file, invitableFriends stays null and no rows are built.
            if (FBInvitableFriendsData.isFileExists())
            {
                invitableFriends = FBInvitableFriendsData.Load();
            }
            if (invitableFriends != null)
            {
                SetFriendList(invitableFriends.Friends);
            }
        }

        public void SetFriendList(Friend[] Friends)
        {
            for (var i = 0; i < Friends.Length; i++)
            {
                GameObject row = Instantiate(InitObject, content.transform, false);
                listOfFriens.Add(row);
                SetFriendDetailsList(row, Friends, i);
            }
        }

        private void ProcessFriendList(Friend[] Friends)
        {
            for (var i = 0; i < Friends.Length; i++)
            {
                // Prefix match that ignores case: "jo" matches "John" and "joanna" but not "Ajo".
                if ( Friends[i].FName.StartsWith(input, System.StringComparison.OrdinalIgnoreCase))
                {
                    if (!searchFriendID.Contains(Friends[i].FId))
                    {
                        searchFriendID.Add(Friends[i].FId);
                        GameObject row = Instantiate(InitObject, content.transform, false);
                        searchFriendList.Add(row);
                        row.transform.SetParent(content.transform, worldPositionStays: false);
                        SetFriendDetailsList(row, Friends, i);
                    }

                }
            }
        }

        private void SetFriendDetailsList(GameObject row, Friend[] Friends, int i)
        {
            var ffInfo = row.GetComponent<FreeFriendInvite>();
            // The guest picture is shown until the real picture arrives.
            if(ffInfo.profilePicture!=null)
			    ffInfo.profilePicture.texture = UserProfileInfo.GuestPicture;
            ffInfo.friendName.text = Friends[i].FName;
            ffInfo.fid = Friends[i].FId;
            ffInfo.ImageEnableManage(isCashGold, !isCashGold);


            FBProfilePicture.GetProfilePictureByWebUrl(Friends[i].FPicURL, pic =>
            {
                // The picture arrives later. By then the row may have been destroyed by a search
                // or by OnDisable, and a destroyed Unity object compares equal to null.
                if (ffInfo != null)
                {
                    if (ffInfo.profilePicture != null)
                    {
                        if (pic != null)
                        {
                            ffInfo.profilePicture.texture = pic;
                        }
                        else
                        {
                            ffInfo.profilePicture.texture = UserProfileInfo.GuestPicture;
                        }
                    }
                }

            });
        }

        private void clearAllFriendListObject()
        {
            for (int i = 0; i < listOfFriens.Count; i++)
            {
                Destroy(listOfFriens[i].gameObject);
            }
            listOfFriens.Clear();
        }

        public void OnClearSearchBarButtonClicked()
        {
            if (SerachBar != null)
            {
                // Clearing the text makes OnSearch take the empty branch, which rebuilds the full
                // list.
                SerachBar.text = null;
                ClearSearch.gameObject.SetActive(false);
            }
            OnSearch();
        }

        public void OnSearch()
        {
            if ( SerachBar != null)
            {
                input = SerachBar.text;
            }
            // Any non-empty text replaces all rows with search results. Empty text restores the
            // full list.
            if (!string.IsNullOrEmpty(input))
            {
                if (ClearSearch != null)
                {
                    ClearSearch.gameObject.SetActive(true);
                }
                // Full-list rows and an earlier search's rows are destroyed before the matching
                // rows are built.
                clearAllFriendListObject();
                ClearSearchBar();
                FBInvitableFriendsData invitableFriends = FBInvitableFriendsData.Load();

                if (invitableFriends != null)
                {
                    ProcessFriendList(invitableFriends.Friends);
                }
            }
            else
            {
                SearchInputFieldCleared();
            }
        }

        private void SearchInputFieldCleared()
        {
            if (ClearSearch != null)
            {
                ClearSearch.gameObject.SetActive(false);
            }
            ClearSearchBar();
            clearAllFriendListObject();
            InviteFriend();
        }
        private void ClearSearchBar()
        {

            for (int i = 0; i < searchFriendList.Count; i++)
            {
                Destroy(searchFriendList[i].gameObject);
            }
            searchFriendList.Clear();
            searchFriendID.Clear();
        }

        public void OnInviteAllButtonClicked()
        {
            // GetComponentsInChildren with no argument returns components on active rows only.
            FreeFriendInvite[] allToggles = content.transform.GetComponentsInChildren<FreeFriendInvite>();
            List<FreeFriendInvite> freeFriends = new List<FreeFriendInvite>();
            for (int i = 0; i < allToggles.Length; i++)
            {
                freeFriends.Add(allToggles[i]);
            }
            
            for(int i = 0; i < freeFriends.Count; i++)
            {
                // Each toggle is flipped, not forced on: with 3 rows where 1 is on, 2 end up on
                // and 1 off. OnToggleChanged is called for each row afterwards.
                freeFriends[i].toggle.isOn = !freeFriends[i].toggle.isOn;
                freeFriends[i].OnToggleChanged();
            }
            freeFriends.Clear();
            allToggles = null;
        }
        
        public void OnSendButtonClicked()
        {
            if (fidlist.Count > 0)
            {
                SendToDB.Instance.FBplayerList = fidlist;
                FBRequest.RequestFriendForInvite(noOfSuccess =>
                {
                    DebugHelper.Log("Successful request count : " + noOfSuccess);
                    if (isCashGold)
                    {
                        // The reward scales with the success count: 4 successes with getCashValue
                        // 5 add 20 cash.
                        DataManager.Instance.Gamedata.Cash += noOfSuccess * getCashValue;
                    }
                    else
                    {
                        DataManager.Instance.Gamedata.Gold += noOfSuccess * getGoldValue;
                    }
                    // The panel closes only inside the request callback.
                    this.gameObject.SetActive(false);
                });
            }
        }
    }
}
