using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// Each field caches one stored value; -1 means "not loaded yet", so the first property read
    /// fetches it from DataManager and later reads use the cache.
    /// </summary>
    [System.Serializable]
    public class NewVariables
    {
        // Private fields to cache loaded values
        [SerializeField]
        private int _diamond = -1;
        [SerializeField]
        private int _purchased = -1;
        [SerializeField]
        private int _adFree = -1;
        [SerializeField]
        private int _fbLikeReward = -1;
        [SerializeField]
        private int _fbLoginReward = -1;
        [SerializeField]
        private int _defualtDiamond = -1;

        // Properties to get and set the diamond count
        public int Diamond
        {
            get
            {
                // Any negative count counts as unloaded, so a stored negative value is fetched
                // again on every read.
                if (_diamond < 0)
                {
                    _diamond = DataManager.Instance.LoadData<int>("dia", true);
                }
                return _diamond;
            }
            set
            {
                _diamond = value;
            }
        }

        // Properties to get and set the XP booster purchased state
        public bool XpBoosterPurchased
        {
            get
            {
                if (_purchased == -1)
                {
                    // Bools are cached as 1 or 0 so that -1 can still mark the unloaded state.
                    // This key is the only one read and written with false as the second argument.
                    _purchased = DataManager.Instance.LoadData<bool>("XpBoosterPurchased", false) ? 1 : 0;
                }
                return _purchased == 1;
            }
            set
            {
                // Setters change only the cache; nothing is persisted until SaveData runs.
                _purchased = value ? 1 : 0;
            }
        }

        // Properties to get and set the ad-free state
        public bool AdFree
        {
            get
            {
                if (_adFree == -1)
                {
                    _adFree = DataManager.Instance.LoadData<bool>("adFree", true) ? 1 : 0;
                }
                return _adFree == 1;
            }
            set
            {
                _adFree = value ? 1 : 0;
            }
        }

        // Properties to get and set Facebook like reward state
        public bool FbLikeReward
        {
            get
            {
                if (_fbLikeReward == -1)
                {
                    _fbLikeReward = DataManager.Instance.LoadData<bool>("fbLiR", true) ? 1 : 0;
                }
                return _fbLikeReward == 1;
            }
            set
            {
                _fbLikeReward = value ? 1 : 0;
            }
        }

        // Properties to get and set Facebook login reward state
        public bool FbLoginReward
        {
            get
            {
                if (_fbLoginReward == -1)
                {
                    _fbLoginReward = DataManager.Instance.LoadData<bool>("fbLoR", true) ? 1 : 0;
                }
                return _fbLoginReward == 1;
            }
            set
            {
                _fbLoginReward = value ? 1 : 0;
            }
        }

        // Properties to get and set the default diamond state
        public bool DefualtDiamond
        {
            get
            {
                if (_defualtDiamond == -1)
                {
                    _defualtDiamond = DataManager.Instance.LoadData<bool>("dfoltDia", true) ? 1 : 0;
                }
                return _defualtDiamond == 1;
            }
            set
            {
                _defualtDiamond = value ? 1 : 0;
            }
        }

        // Saves the current values to data persistence
        public void SaveData()
        {
            // The gems and reward flags are written through their properties, so one never read
            // or set is loaded first and saved back as stored. The XP booster and ad-free flags
            // are written as their fields stand: false when never read or set.
            DataManager.Instance.SaveData<int>(Diamond, "dia", true);
            DataManager.Instance.SaveData<bool>(_purchased == 1, "XpBoosterPurchased", false);
            DataManager.Instance.SaveData<bool>(_adFree == 1, "adFree", true);
            DataManager.Instance.SaveData<bool>(FbLikeReward, "fbLiR", true);
            DataManager.Instance.SaveData<bool>(FbLoginReward, "fbLoR", true);
            DataManager.Instance.SaveData<bool>(DefualtDiamond, "dfoltDia", true);
        }

        // Loads the values from data persistence
        public void LoadData()
        {
            // Reloads every field whether or not it was already cached, discarding unsaved
            // changes.
            _diamond = DataManager.Instance.LoadData<int>("dia", true);
            _purchased = DataManager.Instance.LoadData<bool>("XpBoosterPurchased", false) ? 1 : 0;
            _adFree = DataManager.Instance.LoadData<bool>("adFree", true) ? 1 : 0;
            _fbLikeReward = DataManager.Instance.LoadData<bool>("fbLiR", true) ? 1 : 0;
            _fbLoginReward = DataManager.Instance.LoadData<bool>("fbLoR", true) ? 1 : 0;
            _defualtDiamond = DataManager.Instance.LoadData<bool>("dfoltDia", true) ? 1 : 0;
        }

        // Deletes the data from persistence
        public void ResetData()
        {
            // Only storage is cleared; cached fields keep their values until LoadData runs, and a
            // later SaveData writes them back. The XP booster and ad-free keys are left in place.
            DataManager.Instance.DeleteData("dia", true);
            DataManager.Instance.DeleteData("fbLiR", true);
            DataManager.Instance.DeleteData("fbLoR", true);
            DataManager.Instance.DeleteData("dfoltDia", true);
        }
    }
}
