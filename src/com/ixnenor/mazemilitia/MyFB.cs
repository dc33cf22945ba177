using System;
using System.Collections.Generic;
using Facebook.Unity;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The game's Facebook side: signs the player in and hands the account to the cloud save,
    /// signs out, and keeps the player's kills as the Facebook score.
    /// </summary>
    public class MyFB : MonoBehaviour
    {
        public static MyFB Instance;

        void Awake()
        {
            Utility.InitializeSingleton(ref Instance, this, true);
            if (Instance == this && !FB.IsInitialized)
            {
                FB.Init(OnInitComplete);
            }
        }

        void OnInitComplete()
        {
            FB.ActivateApp();
            // A Facebook session kept from an earlier start goes to the cloud save once the main
            // menu, which shows the result, is up.
            if (torrelio.ui.mazemilitia.MainMenuManager.Instance)
            {
                LoginTOAWSCognito(false);
            }
            else
            {
                SceneManager.sceneLoaded += OnMainMenuLoaded;
            }
        }

        void OnMainMenuLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == Constants.MainMenuSceneName)
            {
                SceneManager.sceneLoaded -= OnMainMenuLoaded;
                LoginTOAWSCognito(false);
            }
        }

        /// <summary>
        /// Hands the signed-in Facebook account to the cloud save. When signed out, showLogin opens
        /// the Facebook log-in first; without it nothing happens.
        /// </summary>
        public void LoginTOAWSCognito(bool showLogin)
        {
            if (FB.IsLoggedIn)
            {
                OnSignedIn();
            }
            else if (showLogin)
            {
                FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, result =>
                {
                    if (FB.IsLoggedIn)
                    {
                        OnSignedIn();
                    }
                });
            }
        }

        void OnSignedIn()
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            UserProfileInfo.Uid = token.UserId;
            FB.API("me?fields=name", HttpMethod.GET, result =>
            {
                if (result.Error == null)
                {
                    UserProfileInfo.UserName = (string)result.ResultDictionary["name"];
                }
            });
            FB.API("me/picture?type=large", HttpMethod.GET, result =>
            {
                if (result.Texture != null)
                {
                    UserProfileInfo.ProfilePicture = result.Texture;
                }
            });
            GetFriends();
            AWSManager.Instance.InitCognitoLogin(token.UserId, token.TokenString);
        }

        /// <summary>True while the lists of friends are being fetched.</summary>
        public bool gettingFriendsInfo;

        /// <summary>
        /// Asks Facebook for the friends who play the game and those the player may invite, and keeps both lists on the
        /// device; a friend kept from before keeps how often the player has invited them.
        /// </summary>
        public void GetFriends()
        {
            gettingFriendsInfo = true;
            FBFriendsData playing = FBFriendsData.IsFileExists() ? FBFriendsData.Load() : new FBFriendsData();
            FBInvitableFriendsData invitable = FBInvitableFriendsData.IsFileExists() ? FBInvitableFriendsData.Load() : new FBInvitableFriendsData();
            GetFriends("me/friends?fields=id,name,picture", playing, () =>
                GetFriends("me/invitable_friends?fields=id,name,picture", invitable, () => gettingFriendsInfo = false));
        }

        void GetFriends<T>(string query, T data, Action onDone) where T : FBFriendsFile<T>
        {
            FB.API(query, HttpMethod.GET, result =>
            {
                if (result.Error != null)
                {
                    DebugHelper.Log(result.Error, GetType().Name);
                }
                else
                {
                    List<Friend> friends = new List<Friend>();
                    foreach (IDictionary<string, object> friend in (List<object>)result.ResultDictionary["data"])
                    {
                        IDictionary<string, object> picture = (IDictionary<string, object>)((IDictionary<string, object>)friend["picture"])["data"];
                        Friend kept = Array.Find(data.Friends, f => f.FId == (string)friend["id"]);
                        friends.Add(new Friend { FId = (string)friend["id"], FName = (string)friend["name"], FPicURL = (string)picture["url"], FPriority = kept == null ? 0 : kept.FPriority });
                    }
                    data.Friends = friends.ToArray();
                    data.Save(data);
                }
                onDone();
            });
        }

        /// <summary>The graph query for a user's profile picture of the given size.</summary>
        public string GetPictureQuery(string fid, int width, int height)
        {
            return fid + "/picture?width=" + width + "&height=" + height;
        }

        /// <summary>Signs out of Facebook and of the cloud save; the player is a guest again.</summary>
        public void InitiateLogout()
        {
            if (FB.IsLoggedIn)
            {
                FB.LogOut();
            }
            // The push token no longer reaches this player: the server forgets it, and the next
            // sign-in registers it again.
            if (!string.IsNullOrEmpty(UserProfileInfo.Uid) && !string.IsNullOrEmpty(SendToDB.Instance.fcmToken))
            {
                AWSManager.Instance.DeleteFcmFromDynamoDb(UserProfileInfo.Uid, SendToDB.Instance.fcmToken);
                PlayerPrefs.DeleteKey("fcmToken");
            }
            UserProfileInfo.Uid = null;
            UserProfileInfo.UserName = null;
            UserProfileInfo.ProfilePicture = null;
            AWSManager.Instance.PlayerLoggedOut();
        }

        /// <summary>Signs out as InitiateLogout does, then runs onDone.</summary>
        public void OnFBLogout(Action onDone)
        {
            InitiateLogout();
            onDone();
        }

        /// <summary>Posts the kill count as the player's Facebook score; a guest has none.</summary>
        public void SaveMyScoreToFbLeaderboard(int kills)
        {
            if (FB.IsLoggedIn)
            {
                FB.API("me/scores", HttpMethod.POST, result =>
                {
                    if (result.Error != null)
                    {
                        DebugHelper.Log(result.Error, GetType().Name);
                    }
                }, new Dictionary<string, string> { { "score", kills.ToString() } });
            }
        }

        /// <summary>
        /// Reads the player's Facebook score; when it holds more kills than the save data (played
        /// before a reinstall or on another device), the save data takes that count.
        /// </summary>
        public void GetMyScoreFromFbLeaderboard()
        {
            FB.API("me/scores", HttpMethod.GET, result =>
            {
                if (result.Error != null)
                {
                    DebugHelper.Log(result.Error, GetType().Name);
                    return;
                }
                List<object> scores = (List<object>)result.ResultDictionary["data"];
                if (scores.Count > 0)
                {
                    int kills = Convert.ToInt32(((IDictionary<string, object>)scores[0])["score"]);
                    torrelio.ui.mazemilitia.DataManager data = torrelio.ui.mazemilitia.DataManager.Instance;
                    if (kills > data.Gamedata.Kills)
                    {
                        data.Gamedata.Kills = kills;
                        data.SaveGameData();
                    }
                }
            });
        }
    }
}
