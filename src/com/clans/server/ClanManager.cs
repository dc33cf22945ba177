using UnityEngine;

namespace com.clans.server
{
    /// <summary>
    /// The player's clan: the id of the clan the player is in (kept on the device) and the player's
    /// pending quick join, a request to be put in any clan.
    /// </summary>
    public class ClanManager : MonoBehaviour
    {
        public static ClanManager Instance;

        /// <summary>The user whose quick join is pending, null when none is.</summary>
        public string quickJoinUid;

        /// <summary>The player's clan, null when in none.</summary>
        public string MyClanId
        {
            get { return PlayerPrefs.HasKey("MyClanId") ? PlayerPrefs.GetString("MyClanId") : null; }
            set
            {
                if (value == null)
                    PlayerPrefs.DeleteKey("MyClanId");
                else
                    PlayerPrefs.SetString("MyClanId", value);
            }
        }

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>That user's quick join is answered: it is no longer pending.</summary>
        public void StopQuickJoin(string uid)
        {
            if (quickJoinUid == uid)
                quickJoinUid = null;
        }
    }
}
