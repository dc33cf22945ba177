using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>A list of Facebook friends, as Facebook last listed them, kept in a file on the device named after T.</summary>
    [Serializable]
    public abstract class FBFriendsFile<T> where T : FBFriendsFile<T>
    {
        public Friend[] Friends = new Friend[0];

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
        }

        public static bool IsFileExists()
        {
            return File.Exists(FilePath);
        }

        public static T Load()
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(FilePath));
        }

        public void Save(T data)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(data));
        }
    }

    /// <summary>The friends who play the game.</summary>
    [Serializable]
    public class FBFriendsData : FBFriendsFile<FBFriendsData>
    {
    }
}
