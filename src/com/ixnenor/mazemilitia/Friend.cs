using System;

namespace com.ixnenor.mazemilitia
{
    /// <summary>A Facebook friend: id, name, the address of the profile picture and how often the player has invited them.</summary>
    [Serializable]
    public class Friend
    {
        public string FId;
        public string FName;
        public string FPicURL;
        public int FPriority;
    }
}
