using System;
using System.Collections.Generic;
using Facebook.Unity;
using I2.Loc;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// Play requests sent through Facebook, for the friends the web server could not reach by push.
    /// </summary>
    public static class FBRequest
    {
        /// <summary>
        /// Sends one app request to every id in SendToDB's FBplayerList, inviting them to this
        /// client's room ("room,mode" as its data), then empties the list.
        /// </summary>
        public static void RequestFriend()
        {
            List<string> ids = SendToDB.Instance.FBplayerList;
            FB.AppRequest(LocalizationManager.GetTranslation("Challenge you to Play!"), to: new List<string>(ids),
                data: NetworkManager.Instance.Roomname + "," + GameManager.Instance.gametype,
                title: UserProfileInfo.UserName + " " + LocalizationManager.GetTranslation("sent you a play request"));
            ids.Clear();
        }

        /// <summary>
        /// Sends one app request inviting every id in SendToDB's FBplayerList to play, empties the
        /// list, and hands onDone the number of friends it reached.
        /// </summary>
        public static void RequestFriendForInvite(Action<int> onDone)
        {
            List<string> ids = SendToDB.Instance.FBplayerList;
            FB.AppRequest(LocalizationManager.GetTranslation("Challenge you to Play!"), to: new List<string>(ids),
                title: UserProfileInfo.UserName + " " + LocalizationManager.GetTranslation("invites you to play"), callback: result =>
                {
                    if (result.Error == null && result.ResultDictionary.TryGetValue("to", out object to))
                    {
                        onDone(((string)to).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length);
                    }
                });
            ids.Clear();
        }
    }
}
