/*
 * Lists pending join invitations as rows under content, one row per key in currentRequestList.
 * Rows come from two sources: WriteFCMRequest reads the parallel lists of FBAppRequestReader and
 * keys rows by user name, while WriteFBRequest reads the apprequests of a RootObject and keys rows
 * by request id. A key already present is updated or skipped instead of getting a second row.
 * While the panel is enabled, CheckForInvitation runs each second and shows either the decline-all
 * button or the empty-list text, depending on whether the dictionary has entries.
 */
using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.UI;


namespace com.ixnenor.mazemilitia
{
    public class OnlineJoinPopupPanel : MonoBehaviour
    {
        [Header("References")]
        public Transform content;
        public GameObject InvitedFriendPrefab;
        public Text noPendingInvitationText;
        public Button declineAllButton;
        /// <summary>
        /// Keys are user names for FCM rows and request ids for FB rows; the code in this class
        /// only adds entries and never removes them.
        /// </summary>
        public Dictionary<string, JoinButton> currentRequestList = new Dictionary<string, JoinButton>();


        /// <summary>
        /// FCM requests are written first so the button state set here reflects them. The repeating
        /// check starts after one second, repeats every second and is found by its method name, so
        /// renaming CheckForInvitation would break it. OnDisable cancels it.
        /// </summary>
        void OnEnable()
        {
            WriteFCMRequest();
            if (currentRequestList.Count <= 0)
            {
                declineAllButton.gameObject.SetActive(false);
            }
            else
            {
                declineAllButton.gameObject.SetActive(true);
            }
            InvokeRepeating("CheckForInvitation" , 1f, 1f);
        }
        
        void OnDisable(){
            CancelInvoke("CheckForInvitation");
        }
        public void SetFcmRequest()
        {
            AudioManager.Instance.PlaySFX("InviteButton");
            WriteFCMRequest();
        }

        void CheckForInvitation()
        {
            if (currentRequestList.Count <= 0)
            {
                declineAllButton.gameObject.SetActive(false);
                noPendingInvitationText.gameObject.SetActive(true);
            }
            else
            {
                declineAllButton.gameObject.SetActive(true);
                noPendingInvitationText.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// FCM rows are written before FB rows, so the empty-list text ends up following the FB
        /// count until the next CheckForInvitation tick corrects it.
        /// </summary>
        public void SetRequest(RootObject root)
        {
        
            WriteFCMRequest();
            WriteFBRequest(root);
        }

        /// <summary>
        /// Asks every JoinButton under content to run its decline action.
        /// </summary>
        public void OnDeclineAllButtonClicked()
        {
            JoinButton[] allChildren = content.transform.GetComponentsInChildren<JoinButton>();


            for (int i = 0; i < allChildren.Length; i++)
            {
                allChildren[i].NoButtonClicked();
            }
            allChildren = null;
        }

        /// <summary>
        /// Each request's data string is split on commas: the first part is the room name and the
        /// second the play mode. For example, "room7,DeathMatch" gives room "room7" and mode
        /// "DeathMatch". The string must therefore hold at least one comma. Child 0 of the row
        /// shows the sender's name and child 1 the mode.
        /// </summary>
        void WriteFBRequest(RootObject root)
        {
            DebugHelper.LogError("Called...FB WriteFBRequest ");
          
            if (root.apprequests.data.Count > 0)

            {
                noPendingInvitationText.gameObject.SetActive(false);
               
            }
            else
            {
                noPendingInvitationText.gameObject.SetActive(true);
             
            }

            if (root.apprequests.data.Count > 0)
            {
                for (int i = 0; i < root.apprequests.data.Count; i++)
                {
                    if (!currentRequestList.ContainsKey(root.apprequests.data[i].id))
                    {
                        GameObject rowObject = Instantiate(InvitedFriendPrefab, content, false);
                        JoinButton thisRequest = rowObject.transform.GetComponent<JoinButton>();
                        currentRequestList.Add(root.apprequests.data[i].id, thisRequest);

                        rowObject.transform.GetChild(0).GetComponent<Text>().text = root.apprequests.data[i].from.name;

                        thisRequest.username = root.apprequests.data[i].from.name;
                        string[] requestContent = root.apprequests.data[i].data.Split(',');
                        thisRequest.roomname = requestContent[0];
                        thisRequest.playmode = requestContent[1];
                        rowObject.transform.GetChild(1).GetComponent<Text>().text = requestContent[1];
                        thisRequest.id = root.apprequests.data[i].id;
                        thisRequest.isFBRequest = true;
                    }
                }
            }
        }

        /// <summary>
        /// Index i reads usernameList, roomnameList, playmodeList and regionList together, so all
        /// four must be at least as long as roomnameList. A user name already in the dictionary has
        /// its row refreshed with the newest room, mode and region, so a repeat invite from the
        /// same name replaces the old one instead of adding a row.
        /// </summary>
        void WriteFCMRequest()
        {
            if (FBAppRequestReader.Instance.roomnameList.Count > 0)
            {
                noPendingInvitationText.gameObject.SetActive(false);

            }
            else
            {
                noPendingInvitationText.gameObject.SetActive(true);

            }

            for (int i = 0; i < FBAppRequestReader.Instance.roomnameList.Count; i++)
            {
                if (!currentRequestList.ContainsKey(FBAppRequestReader.Instance.usernameList[i]))
                {
                    GameObject rowObject = Instantiate(InvitedFriendPrefab, content, false);
                    // Activated explicitly, so the row shows even if the prefab is stored
                    // inactive.
                    rowObject.SetActive(true);
                    JoinButton thisRequest = rowObject.GetComponent<JoinButton>();
                    currentRequestList.Add(FBAppRequestReader.Instance.usernameList[i], thisRequest);
                    rowObject.transform.GetChild(0).GetComponent<Text>().text = FBAppRequestReader.Instance.usernameList[i];

                    thisRequest.username = FBAppRequestReader.Instance.usernameList[i];
                    thisRequest.roomname = FBAppRequestReader.Instance.roomnameList[i];
                    thisRequest.playmode = FBAppRequestReader.Instance.playmodeList[i];

                    DebugHelper.Log("region code in Invitepanel : " + FBAppRequestReader.Instance.regionList[i]);

                    thisRequest.regionCode = FBAppRequestReader.Instance.regionList[i];
                    rowObject.transform.GetChild(1).GetComponent<Text>().text = FBAppRequestReader.Instance.playmodeList[i];
                    // A null id together with isFBRequest false marks the row as an FCM request.
                    thisRequest.id = null;
                    thisRequest.isFBRequest = false;
                }
                else
                {
                    JoinButton thisRequest = currentRequestList[FBAppRequestReader.Instance.usernameList[i]];
                    thisRequest.username = FBAppRequestReader.Instance.usernameList[i];
                    thisRequest.roomname = FBAppRequestReader.Instance.roomnameList[i];
                    thisRequest.playmode = FBAppRequestReader.Instance.playmodeList[i];
                    thisRequest.regionCode = FBAppRequestReader.Instance.regionList[i];

                    thisRequest.transform.GetChild(1).GetComponent<Text>().text = FBAppRequestReader.Instance.playmodeList[i];

                    thisRequest.id = null;
                    thisRequest.isFBRequest = false;


                   
                }

            }

        }
    }
}
