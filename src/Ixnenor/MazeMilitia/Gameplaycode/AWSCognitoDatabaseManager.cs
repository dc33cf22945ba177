/*
 * Mirrors local game data into the player's Cognito dataset. Start subscribes to scene loads and
 * to AWSManager's first-login event. Each time the Mainmenu scene loads, RegisterMethods is handed
 * to InvokeActionCancelOnDestroy, and it hooks OnDataValueChanged into the game data once. After
 * that, each value change is written by SaveDataToDataSet and followed by a sync, as long as
 * playerData exists and the user is authorized. On a first login, FirstTimeUserLoggedIn instead
 * copies the local state into playerData and syncs it in one go. OnDestroy removes the scene hook,
 * the data-change hook and the login hook.
 */
using Amazon.CognitoSync.SyncManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode {
public class AWSCognitoDatabaseManager : MonoBehaviour
{
    /// <summary>
    /// Keeps RegisterMethods from adding OnDataValueChanged a second time when Mainmenu loads
    /// again.
    /// </summary>
    private bool _registered = false;

    private static string _propertyName;
    private static object _propertyValue;

    void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        AWSManager.Instance.firstTimeUserLoggedIn += FirstTimeUserLoggedIn;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        UnRegisterMethods();
        AWSManager.Instance.firstTimeUserLoggedIn -= FirstTimeUserLoggedIn;
    }

    /// <summary>
    /// Register methods and events
    /// </summary>
    void RegisterMethods()
    {
        if (!_registered)
        {
            DataManager.Instance.Gamedata.RegisterDataValueChangedEvent(OnDataValueChanged);
            _registered = true;
        }
    }

    /// <summary>
    /// Un-register methods and events
    /// </summary>
    void UnRegisterMethods()
    {
        DataManager.Instance.Gamedata.DeRegisterDataValueChangedEvent(OnDataValueChanged);
    }

    void OnDataValueChanged(string propName, object value)
    {
        // A change made before playerData exists or before the user is authorized is dropped here,
        // not queued.
        if (AWSManager.Instance.playerData != null && AWSManager.Instance.isUserAuthorized)
        {
            // These fields are static, so the most recent name and value are shared by every
            // instance of this component.
            _propertyName = propName;
            _propertyValue = value;

            // Each change is saved and synced here, one after the other in the order the changes
            // come, so a later value is never overwritten by an earlier one.
            SaveDataToDataSet(propName, value);
        }
    }

    /// <summary>
    /// Sends the value's string form under propName, then asks for a sync, so every accepted change
    /// triggers its own synchronize call.
    /// </summary>
    private void SaveDataToDataSet(string propName, object value)
    {
        // If value is null, ToString throws here.
        AWSManager.SaveDataToDataSet(propName, value.ToString());
        AWSManager.Instance.SynchronizeCognitoData();
    }

    void FirstTimeUserLoggedIn(string uid)
    {
        // Booleans written with ToString, such as sb, become "True" or "False". fbLoR, dfoltDia
        // and fbLiR are stored as "1" or "0" instead. For example, FbLoginReward true gives "1".
        // Readers must parse each key the way it was written.
        AWSManager.Instance.playerData.Put("cash", DataManager.Instance.Gamedata.Cash.ToString());
        AWSManager.Instance.playerData.Put("gold", DataManager.Instance.Gamedata.Gold.ToString());
        AWSManager.Instance.playerData.Put("kill", DataManager.Instance.Gamedata.Kills.ToString());
        AWSManager.Instance.playerData.Put("victory", DataManager.Instance.Gamedata.Victories.ToString());
        AWSManager.Instance.playerData.Put("deaths", DataManager.Instance.Gamedata.Deaths.ToString());
        AWSManager.Instance.playerData.Put("gameplay", DataManager.Instance.Gamedata.GamesPlayed.ToString());
        AWSManager.Instance.playerData.Put("days", DataManager.Instance.Gamedata.DayCount.ToString());
        AWSManager.Instance.playerData.Put("med", DataManager.Instance.Gamedata.MedKit.ToString());
        AWSManager.Instance.playerData.Put("mDay", DataManager.Instance.Gamedata.DbMaxDayCount.ToString());
        AWSManager.Instance.playerData.Put("fUp", DataManager.Instance.Gamedata.FreeGunUpgrade.ToString());
        AWSManager.Instance.playerData.Put("xp", DataManager.Instance.Gamedata.Experience.ToString());
        AWSManager.Instance.playerData.Put("sb", DataManager.Instance.Gamedata.IsUserGetSignUpBonus.ToString());
        AWSManager.Instance.playerData.Put("lvl", DataManager.Instance.Gamedata.Level.ToString());
        // ToBinary packs the DateTime, including its Kind, into one long. Read it back with
        // DateTime.FromBinary(long.Parse(value)).
        AWSManager.Instance.playerData.Put("lgdt", DataManager.Instance.Gamedata.LastGiftDateTime.ToBinary().ToString());
        AWSManager.Instance.playerData.Put("sb", DataManager.Instance.Gamedata.IsUserGetSignUpBonus.ToString());
        AWSManager.Instance.playerData.Put("dia", DataManager.Instance.Gamedata.Diamond.ToString());
        AWSManager.Instance.playerData.Put("fbLoR", (DataManager.Instance.Gamedata.FbLoginReward ? 1 : 0).ToString());
        AWSManager.Instance.playerData.Put("dfoltDia", (DataManager.Instance.Gamedata.DefualtDiamond ? 1 : 0).ToString());
        AWSManager.Instance.playerData.Put("fbLiR", (DataManager.Instance.Gamedata.FbLikeReward ? 1 : 0).ToString());




        // These run before the sync below, so whatever they do to the item lists and the per-entry
        // tables happens ahead of it.
        DataManager.Instance.Gamedata.Unlockgun.OnListChangedReturnsCommaSeperated();
        DataManager.Instance.Gamedata.SavePlayerItemsToServer();
        DataManager.Instance.Gamedata.RentgunsList.OnListChangedReturnsCommaSeperated();
        DataManager.Instance.Gamedata.upgradeLevel.MakeAllEntriesDirty();
        DataManager.Instance.Gamedata.killCount.MakeAllEntriesDirty();
        DataManager.Instance.Gamedata.ammoCount.MakeAllEntriesDirty();


        // One sync after all the Puts, rather than one per key.
        AWSManager.Instance.SynchronizeCognitoData(null,true);
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        // This literal has the same value as Constants.MainMenuSceneName. Loading any other scene
        // never triggers registration.
        if (scene.name == "Mainmenu")
            this.InvokeActionCancelOnDestroy(RegisterMethods, 1);
    }
}
}
