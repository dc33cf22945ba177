using System;

namespace com.ixnenor.mazemilitia
{
    /// <summary>A Facebook friend: id, name and the address of the profile picture.</summary>
    [Serializable]
    public class Friend
    {
        public string FId;
        public string FName;
        public string FPicURL;
    }
}
