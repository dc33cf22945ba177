/*
 * Talks to the game's backend and to AWSManager about push tokens, play invitations and
 * online-status handshakes. fcmToken, filled in by FireBaseHandler, is this device's token.
 * SendUserDataToServer stores it once per token value, DeleteRequest removes it and retries on
 * failure, OnPlayerRequest invites the ids gathered in GCMplayerList, and UserStatusRequest and
 * UserStatusResponse exchange handshakes with the friends in OnlinePlayerList. Form posts carry
 * the AddAuthenticationData fields and go to Server.Instance.serverURL plus the path in the
 * matching URL field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;
using torrelio.ui.mazemilitia;
using I2.Loc;

namespace com.ixnenor.mazemilitia
{
    public class SendToDB : MonoBehaviour
    {
        public static SendToDB Instance;
        public string UserDataURL;
        public string PlayRequestURL;
        public string DeleteRequestURL;
        public string UserStatusRequestURL;
        public string UserStatusResponseURL;
        [HideInInspector]
        public string fcmToken;
        /// <summary>
        /// GCMplayerList and OnlinePlayerList are emptied after each send; FBplayerList is filled
        /// by WaitForRequest.
        /// </summary>
        public List<string> GCMplayerList = new List<string>();
        public List<string> FBplayerList = new List<string>();
        public List<string> OnlinePlayerList = new List<string>();
        /// <summary>
        /// Measured in seconds.
        /// </summary>
        const float DeleteRetryDelay = 10f;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        public void SendUserDataToServer()
        {
            bool _isNeededToSave = true;

            // Skipped when the saved token equals the current one. The token is saved only in the
            // success callback, so a failed put is tried again on the next call.
            if (PlayerPrefs.HasKey("fcmToken") && PlayerPrefs.GetString("fcmToken") == fcmToken)
            {
                DebugHelper.Log("FCM Token Save Denied because it is already saved in disk");
                _isNeededToSave = false;
            }

            if (_isNeededToSave)
            {
                if (!string.IsNullOrEmpty(UserProfileInfo.Uid) && !string.IsNullOrEmpty(fcmToken))
                {
                    AWSManager.Instance.PutFcmToDynamoDb(UserProfileInfo.Uid, fcmToken, () =>
                     {
                         DebugHelper.Log("fcm data inserted to Server");
                         PlayerPrefs.SetString("fcmToken", fcmToken);
                     });
                }
            }
        }

        public void OnPlayerRequest()
        {
            string playerIds = null;
            // Joins the ids with commas, so ["a","b","c"] gives "a,b,c". An empty list leaves the
            // value null, and then no request is sent.
            for (int i = 0; i < GCMplayerList.Count; i++)
            {
                if (i < GCMplayerList.Count - 1)
                {
                    playerIds += (GCMplayerList[i] + ",");
                }

                if (i == GCMplayerList.Count - 1)
                {
                    playerIds += GCMplayerList[i];
                }
            }

            if (!string.IsNullOrEmpty(playerIds) && !string.IsNullOrEmpty(NetworkManager.Instance.Roomname))
            {
                // The third argument, "room,regionCode", is the value FireBaseHandler splits again
                // when the invitation arrives.
                AWSManager.Instance.FCMRequestViaLambda(playerIds, UserProfileInfo.UserName, NetworkManager.Instance.Roomname + "," + torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.gameSettings.regionCode.ToString(),
                    UserProfileInfo.UserName +" "+ LocalizationManager.GetTranslation("sent you a play request"), LocalizationManager.GetTranslation("Challenge you to Play!"));
            }
            // The list is cleared even when nothing was sent, for example when there is no room.
            GCMplayerList.Clear();
            playerIds = null;
        }

        public void DeleteRequest()
        {
            // Without a uid and a token, nothing is sent and no retry is scheduled.
            if (!string.IsNullOrEmpty(UserProfileInfo.Uid) && !string.IsNullOrEmpty(fcmToken))
            {
                WWWForm form = new WWWForm();
                AddAuthenticationData(form);

                form.AddField("uid", UserProfileInfo.Uid);
                form.AddField("token", fcmToken);

                WWW webrequest = new WWW(Server.Instance.serverURL + DeleteRequestURL, form);
                StartCoroutine(DeleteWaitForRequest(webrequest));
            }
        }

        public void UserStatusRequest(string handshakenumber)
        {
            WWWForm form = new WWWForm();
            AddAuthenticationData(form);

            form.AddField("me_uid", UserProfileInfo.Uid);
            form.AddField("me_token", fcmToken);
            form.AddField("handshake", handshakenumber.ToString());
            string playerIds = null;
            // The same comma join as in OnPlayerRequest, sent as "all_uid".
            for (int i = 0; i < OnlinePlayerList.Count; i++)
            {
                if (i < OnlinePlayerList.Count - 1)
                {
                    playerIds += (OnlinePlayerList[i] + ",");
                }

                if (i == OnlinePlayerList.Count - 1)
                {
                    playerIds += OnlinePlayerList[i];
                }
            }

            form.AddField("all_uid", playerIds);

            WWW webrequest = new WWW(Server.Instance.serverURL + UserStatusRequestURL, form);

            // Cleared as soon as the request is queued, before any answer arrives.
            OnlinePlayerList.Clear();

            StartCoroutine(UserWaitforStatusRequest(webrequest));
        }

        /// <summary>
        /// isopen is passed through unchanged; FireBaseHandler passes "false". The room, player
        /// count and map id are added only when Photon is connected and in a room.
        /// </summary>
        public void UserStatusResponse(string token, string handshake, string isopen)
        {
            WWWForm form = new WWWForm();
            AddAuthenticationData(form);

            if (!string.IsNullOrEmpty(UserProfileInfo.Uid))
            {
                form.AddField("me_uid", UserProfileInfo.Uid);
            }

            if (!string.IsNullOrEmpty(token))
            {
                form.AddField("token", token);
            }

            if (!string.IsNullOrEmpty(handshake))
            {
                form.AddField("handshake", handshake);
            }

            //photonNetwork
            if (PhotonNetwork.connected)
            {
                if (PhotonNetwork.inRoom)
                {
                    form.AddField("room", PhotonNetwork.room.Name);
                    form.AddField("players", PhotonNetwork.playerList.Length);
                    form.AddField("mapid", GameManager.Instance.Mazename);
                    DebugHelper.Log("PhotonNetwork Ack Send Url : " + Server.Instance.serverURL + UserStatusResponseURL + "players Count : " + PhotonNetwork.playerList.Length);
                }
            }
            else
            {
                DebugHelper.Log("Normal Ack Send...");
            }

            form.AddField("isopen", isopen);

            WWW webrequest = new WWW(Server.Instance.serverURL + UserStatusResponseURL, form);

            StartCoroutine(UserWaitForStatusResponse(webrequest));
        }

        /// <summary>
        /// Both status coroutines only wait for the request to finish; its result is never
        /// inspected.
        /// </summary>
        IEnumerator UserWaitForStatusResponse(WWW www)
        {
            yield return www;
        }

        IEnumerator UserWaitforStatusRequest(WWW www)
        {
            yield return www;
        }

        IEnumerator WaitForRequest(WWW www)
        {
            yield return www;
            if (www.error == null)
            {
                DebugHelper.Log("WWW player request!:---> " + www.text);
                // When the reply contains "fail" or "null", each comma-separated part other than
                // "fail", "null" or "success" is taken as an id. For example, "fail, 123" adds
                // "123" to FBplayerList before the friend request opens.
                if (www.text.Contains("fail") || www.text.Contains("null"))
                {
                    DebugHelper.Log("Fail || Null Called from player request...");
                    string[] pieces = www.text.Split(',');
                    foreach (string piece in pieces)
                    {
                        string playerId = piece.Trim();
                        if (playerId != "fail" && playerId != "null" && playerId != "success")
                        {
                            DebugHelper.Log("Player Id to send Facebook Request : " + playerId);
                            FBplayerList.Add(playerId);
                        }
                    }
                    FBRequest.RequestFriend();
                }
            }
        }

        IEnumerator PutWaitForRequest(WWW www)
        {
            yield return www;
            DebugHelper.Log("Send Data Request Response:" + www.text);
            if (string.IsNullOrEmpty(www.error))
            {
                if (www.text == "success")
                {
                    // Saved under "token", a key separate from the "fcmToken" used by
                    // SendUserDataToServer.
                    PlayerPrefs.SetString("token", fcmToken);
                }
            }
        }

        /// <summary>A delete that failed is sent again after DeleteRetryDelay seconds, not at once.</summary>
        IEnumerator DeleteWaitForRequest(WWW www)
        {
            yield return www;
            // Either a "fail" reply or a transport error schedules another attempt; the attempts
            // continue every DeleteRetryDelay seconds as long as they fail, and each new attempt
            // checks the uid and the token again.
            if (www.error == null)
            {
                if (www.text == "fail")
                {
                    yield return new WaitForSeconds(DeleteRetryDelay);
                    DeleteRequest();
                }
            }
            else
            {
                yield return new WaitForSeconds(DeleteRetryDelay);
                DeleteRequest();
            }
        }

        void AddAuthenticationData(WWWForm form)
        {
            // Adds nothing when there is no uid. Otherwise "ah" is Cryptography.GenerateMD5 of the
            // uid, "uu" is the uid itself and "rnd" is Cryptography.number.
            if (!string.IsNullOrEmpty(UserProfileInfo.Uid))
            {
                form.AddField("ah", Cryptography.GenerateMD5(UserProfileInfo.Uid));
                form.AddField("uu", UserProfileInfo.Uid);
                form.AddField("rnd", Cryptography.number);
            }
        }
    }
}
