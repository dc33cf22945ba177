/// <summary>
/// Ids of the local notifications. Each value equals the id that AndroidLocalNotification sends
/// for it, so a cancel by this enum removes that notification.
/// </summary>
public enum TypedNotification
{
    WeaponUpdgradation = 1,
    WeaponUpgrade = WeaponUpdgradation,
    NonPlaying48Hours = 2,
    NonPlaying72Hours = 3,
    NonPlaying96Hours = 4,
    NonPlaying240Hours = 5,
    NonPlaying480Hours = 6,
    CrateUnlockable = 7,
    CrateUnlock = CrateUnlockable,
    ClanWar15Minutes = 9,
    ClanWar5Minutes = 10,
    RendPeriodExpired = 11,
    NonPlaying24Hours = 12,
    RemindMe = 13
}
