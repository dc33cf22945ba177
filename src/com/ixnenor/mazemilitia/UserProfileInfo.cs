using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The Facebook player's id, name and picture, set by MyFB after a sign-in and empty for a
    /// guest, and the picture shown for guests.
    /// </summary>
    public static class UserProfileInfo
    {
        public static string Uid;
        public static string UserName;
        public static Texture ProfilePicture;
        public static Texture GuestPicture = Resources.Load<Texture2D>("UI/GuestPicture");
    }
}
