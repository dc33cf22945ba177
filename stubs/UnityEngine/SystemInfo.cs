// Engine stand-in for UnityEngine.SystemInfo: the device's unique id is made once and kept in device.json in the data
// folder (Application.persistentDataPath), so it stays the same across restarts of the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class SystemInfo
    {
        const string Key = "deviceUniqueIdentifier";
        static string _id, _idFolder;

        public static string deviceUniqueIdentifier
        {
            get
            {
                string folder = Application.persistentDataPath;
                if (_id != null && _idFolder == folder) return _id;
                string file = Path.Combine(folder, "device.json");
                Dictionary<string, string> saved = File.Exists(file)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                    : new Dictionary<string, string>();
                if (!saved.TryGetValue(Key, out string id) || string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString("N");
                    saved[Key] = id;
                    Directory.CreateDirectory(folder);
                    File.WriteAllText(file, JsonSerializer.Serialize(saved));
                }
                _id = id;
                _idFolder = folder;
                return id;
            }
        }
    }
}
