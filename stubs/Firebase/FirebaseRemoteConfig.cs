// Stand-in for Firebase Remote Config: there is no config server here, so a fetch brings nothing and every key
// answers the default the game set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        readonly object _value;

        internal ConfigValue(object value) { _value = value; }

        public string StringValue { get { return Convert.ToString(_value, CultureInfo.InvariantCulture) ?? ""; } }
        public long LongValue { get { return Convert.ToInt64(_value, CultureInfo.InvariantCulture); } }
        public double DoubleValue { get { return Convert.ToDouble(_value, CultureInfo.InvariantCulture); } }
        public bool BooleanValue { get { return Convert.ToBoolean(_value, CultureInfo.InvariantCulture); } }
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, object> Defaults = new Dictionary<string, object>();

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            foreach (KeyValuePair<string, object> pair in defaults) Defaults[pair.Key] = pair.Value;
        }

        /// <summary>Completes at once: no server answers, so no value changes.</summary>
        public static Task FetchAsync() { return Task.CompletedTask; }

        public static ConfigValue GetValue(string key)
        {
            return new ConfigValue(Defaults.TryGetValue(key, out object value) ? value : null);
        }
    }
}
