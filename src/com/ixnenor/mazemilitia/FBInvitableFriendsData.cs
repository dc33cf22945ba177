using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>The friends the player may invite, as Facebook last listed them, kept in a file on the device.</summary>
    [Serializable]
    public class FBInvitableFriendsData
    {
        public Friend[] Friends = new Friend[0];

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "FBInvitableFriendsData.json"); }
        }

        public static bool isFileExists()
        {
            return File.Exists(FilePath);
        }

        public static FBInvitableFriendsData Load()
        {
            return JsonConvert.DeserializeObject<FBInvitableFriendsData>(File.ReadAllText(FilePath));
        }

        public void Save(FBInvitableFriendsData data)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(data));
        }
    }
}
