using System;

namespace com.ixnenor.mazemilitia
{
    /// <summary>The friends the player may invite.</summary>
    [Serializable]
    public class FBInvitableFriendsData : FBFriendsFile<FBInvitableFriendsData>
    {
        public static bool isFileExists()
        {
            return IsFileExists();
        }
    }
}
