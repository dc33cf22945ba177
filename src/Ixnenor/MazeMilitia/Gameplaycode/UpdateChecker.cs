/*
 * Awake publishes this component as Instance and keeps it across scenes. GetRemoteData first
 * registers the current field values as Firebase Remote Config defaults, then starts a fetch. A
 * coroutine waits for the fetch to end and then copies each key's value back into the field of the
 * same name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.RemoteConfig;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The game's remote-config values. Each field holds the game's default until GetRemoteData
    /// reads the fetched value from Firebase Remote Config.
    /// </summary>
    public class UpdateChecker : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake with no check, so the last UpdateChecker to wake becomes Instance.
        /// </summary>
        public static UpdateChecker Instance;

        public int XpPerKill1 = 10;
        public int XpPerHeadShot = 15;
        public bool UpdateRoundStatisticsAllowed = true;
        public float SpawnDistance = 10f;
        public int RoundTimeOffline = 15;
        public int DefaultRoundTime = 5;
        public int DefaultMap = 8;
        public float MaxHealth = 100f;
        public float MedKitHealth = 50f;
        public int CognitoSyncTime = 30;
        // Title|description|button text|URL|logo flag (two digits: the logo shown, the icon shown).
        public string FeedPage1Links = "Play online|Join a room and fight other players|Play|https://example.com/online|11";
        public string FeedPage2Links = "LAN battles|Host a match on your Wi-Fi|Host|https://example.com/lan|10";
        public string FeedPage3Links = "Armory|Upgrade your guns to win more rounds|Upgrade|https://example.com/armory|01";
        public string FeedPage4Links = "Follow us|News and events every week|Follow|https://example.com/news|00";

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void GetRemoteData()
        {
            // Because the defaults are the fields' current values, a key that the fetch does not
            // supply reads back unchanged.
            FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>
            {
                { "XpPerKill1", XpPerKill1 }, { "XpPerHeadShot", XpPerHeadShot },
                { "UpdateRoundStatisticsAllowed", UpdateRoundStatisticsAllowed }, { "SpawnDistance", SpawnDistance },
                { "RoundTimeOffline", RoundTimeOffline }, { "DefaultRoundTime", DefaultRoundTime },
                { "DefaultMap", DefaultMap }, { "MaxHealth", MaxHealth }, { "MedKitHealth", MedKitHealth },
                { "CognitoSyncTime", CognitoSyncTime }, { "FeedPage1Links", FeedPage1Links },
                { "FeedPage2Links", FeedPage2Links }, { "FeedPage3Links", FeedPage3Links }, { "FeedPage4Links", FeedPage4Links }
            });
            StartCoroutine(ApplyWhenFetched(FirebaseRemoteConfig.FetchAsync()));
        }

        private IEnumerator ApplyWhenFetched(Task fetch)
        {
            // IsCompleted is also true after a failed or cancelled fetch, so the reads below run
            // in every case.
            yield return new WaitUntil(() => fetch.IsCompleted);
            // Whole numbers come back as long and are cast to int, which truncates any value
            // outside int's range.
            XpPerKill1 = (int)FirebaseRemoteConfig.GetValue("XpPerKill1").LongValue;
            XpPerHeadShot = (int)FirebaseRemoteConfig.GetValue("XpPerHeadShot").LongValue;
            UpdateRoundStatisticsAllowed = FirebaseRemoteConfig.GetValue("UpdateRoundStatisticsAllowed").BooleanValue;
            // Fractional values come back as double and are narrowed to float.
            SpawnDistance = (float)FirebaseRemoteConfig.GetValue("SpawnDistance").DoubleValue;
            RoundTimeOffline = (int)FirebaseRemoteConfig.GetValue("RoundTimeOffline").LongValue;
            DefaultRoundTime = (int)FirebaseRemoteConfig.GetValue("DefaultRoundTime").LongValue;
            DefaultMap = (int)FirebaseRemoteConfig.GetValue("DefaultMap").LongValue;
            MaxHealth = (float)FirebaseRemoteConfig.GetValue("MaxHealth").DoubleValue;
            MedKitHealth = (float)FirebaseRemoteConfig.GetValue("MedKitHealth").DoubleValue;
            CognitoSyncTime = (int)FirebaseRemoteConfig.GetValue("CognitoSyncTime").LongValue;
            // Each feed string replaces the whole default, so a fetched value must keep the same
            // five-part format.
            FeedPage1Links = FirebaseRemoteConfig.GetValue("FeedPage1Links").StringValue;
            FeedPage2Links = FirebaseRemoteConfig.GetValue("FeedPage2Links").StringValue;
            FeedPage3Links = FirebaseRemoteConfig.GetValue("FeedPage3Links").StringValue;
            FeedPage4Links = FirebaseRemoteConfig.GetValue("FeedPage4Links").StringValue;
        }
    }
}
