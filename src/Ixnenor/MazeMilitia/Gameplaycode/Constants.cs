/*
 * Holds the string names and shared values the game relies on: scene, tag, layer, animator, pool,
 * input, data, audio, message and resource-path names, plus cached Animator hashes, vectors and
 * screen figures. Most members are const, so their values are copied into callers when compiled.
 * Each one must match, case included, the name set up in the Unity project or the data it refers
 * to. The static fields are filled once when the type is initialized, so screen-based values
 * reflect the screen at that moment and are not refreshed afterwards. InputScaleFactor is the
 * exception: it is computed on its first read.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixnenor.MazeMilitia.Gameplaycode {
/// <summary>
/// Class for constant values.
/// </summary>
public class Constants
{
    #region AWS
    /// <summary>
    /// Its value equals its name.
    /// </summary>
    public const string IndustryMazeOnline = "IndustryMazeOnline";
    #endregion

    //Scene Names
    #region SCENE_NAMES
    public const string OnlineMultiPlayerSceneName = "OnlineMultiplayer";
    /// <summary>
    /// Same text as the literal AWSCognitoDatabaseManager compares scene names against, so change
    /// both together.
    /// </summary>
    public const string MainMenuSceneName = "Mainmenu";
    public const string LanSceneName = "LANMultiPlayer";
    public const string LobbySceneName = "LobbyScene";
    public const string TakeTrailSceneName = "corridors";
    public const string TutorialSceneName = "TutorialScene";
    #endregion

    //Tags
    #region TAGS
    public const string PlayerTag = "Player";
    public const string TargetTag = "Target";
    public const string ArmourTag = "Armour";
    /// <summary>
    /// Tag comparisons are case-sensitive, and this tag's value is lowercase.
    /// </summary>
    public const string HeadTag = "head";
    public const string ShieldTag = "Shield";
    public const string EnemyTag = "Enemy";
    public const string BulletTag = "Bullet";
    public const string GateTag = "Gate";
    public const string FloorTag = "Floor";
    public const string WallTag = "Wall";

    #endregion

    // ReSharper disable once InconsistentNaming
    // ReSharper disable once InconsistentNaming
    #region COROUTINE_TAGS
    public const string FPSControllerCoroutineTag = "FPSControllerCoroutineTag";
    public const string SpawnPoolCoroutineTag = "SpawnPoolCoroutineTag";
    public const string ShowItemsOnMinimapCoroutineTag = "ShowItemsOnMinimapCoroutineTag";

    #endregion

    #region LAYERS
    /// <summary>
    /// These are layer names. LayerMask.NameToLayer returns -1 for a name that is not defined in
    /// the project.
    /// </summary>
    public const string BodyLayer = "Body";
    public const string AimDetectorLayer = "AimDetector";
    public const string DeadBodyLayer = "DeadBody";
    /// <summary>
    /// This value is lowercase, unlike the other layer names.
    /// </summary>
    public const string CrosshairLayer = "crosshair";
    public const string DefaultLayer = "Default";
    public const string GateTriggerLayer = "GateTrigger";
    public const string LandmineLayer = "Landmine";
    public const string LandmineSelfLayer = "LandmineSelf";

    #endregion

    #region ANIMATOR_TRIGGERS
    /// <summary>
    /// Animator parameters are looked up by exact name, so these must match the controller.
    /// Hit1Trigger and Hit2Trigger are the lowercase "hit1" and "hit2", and GrenadeThrowTrigger is
    /// just "GT".
    /// </summary>
    public const string DeadTrigger = "Dead";
    public const string WinAnimationTrigger = "Win";
    public const string ShootTrigger = "Shoot";
    public const string FireTrigger = "Fire";
    public const string Hit1Trigger = "hit1";
    public const string Hit2Trigger = "hit2";
    public const string GrenadeThrowTrigger = "GT";
    public const string LocomotionTrigger = "Locomotion";
    public const string IdleTrigger = "Idle";
    public const string AimTrigger = "Aim";
    public const string EmptyTrigger = "Empty";
    public const string ReloadTrigger = "Reload";

    #endregion

    #region ANIMATOR_FLOATS
    public const string AngleFloat = "Angle";
    /// <summary>
    /// XFloat and YFloat name the parameters "hor" and "ver". They are also hashed into XFloatId
    /// and YFloatId below.
    /// </summary>
    public const string XFloat = "hor";
    public const string YFloat = "ver";
    public const string DNumInt = "DNum";

    public const string SetGunClipPositionMethod = "SetGunClipPosition";
    public const string ResetGunClipPositionMethod = "ResetGunClipPosition";

    /// <summary>
    /// Computed once by Animator.StringToHash, so callers can pass an int id rather than a name.
    /// speed, fireAnimationSpeed and reloadAnimationSpeed are hashed from literals that have no
    /// string constant here. These are writable statics, not readonly.
    /// </summary>
    public static int YFloatId = Animator.StringToHash(YFloat);
    public static int XFloatId = Animator.StringToHash(XFloat);
    public static int SpeedId = Animator.StringToHash("speed");
    public static int FireAnimationSpeedId = Animator.StringToHash("fireAnimationSpeed");
    public static int ReloadAnimationSpeedId = Animator.StringToHash("reloadAnimationSpeed");

    #endregion

    //Pool Name
    #region POOL_NAMES
    public const string PlayerBullet = "PlayerBullet";
    public const string BulletShell = "BulletShell";
    public const string MuzzleFlash = "MuzzleFlash";
    /// <summary>
    /// Default pool name used by TimedDespawn when returning objects.
    /// </summary>
    public const string BulletPoolName = "Bullet";
    public const string InGamePoolName = "inGame";

    #endregion

    #region Minimap
    /// <summary>
    /// Animator parameter names for the minimap; "Type" and "Open" are capitalised, while "state"
    /// and "show" are not.
    /// </summary>
    public const string MinimapStateInt = "state";
    public const string MinimapShowInt = "show";
    public const string MinimapTypeInt = "Type";
    public const string MinimapOpenBool = "Open";
    #endregion

    #region Input

    /// <summary>
    /// Computed once at type initialization, so a later change in screen width is not reflected.
    /// The 0.99999 factor keeps a normalized x strictly below 1. For example, width 1920 gives 1920
    /// * (0.99999 / 1920) = 0.99999, and x = 1919 gives about 0.99947. A width of 0 would make this
    /// positive infinity.
    /// </summary>
    private static float _screenWidthReciprocal = 0.99999f / Screen.width;

    public static float ScreenWidthReciprocal
    {
        get { return _screenWidthReciprocal; }
    }

    private static float _screenHeightReciprocal = 0.99999f / Screen.height;

    public static float ScreenHeightReciprocal
    {
        get { return _screenHeightReciprocal; }
    }

    /// <summary>
    /// -1 marks "not computed yet", because a real factor is always positive.
    /// </summary>
    private static float _inputScaleFactor = -1;

    public static float InputScaleFactor
    {
        get
        {
            if (_inputScaleFactor < 0)
            {
                const int defaultDpi = 200;
                // Unity reports Screen.dpi as 0 when it cannot determine it, and in that case the
                // factor falls back to 1.
                if (Screen.dpi > 0)
                {
                    // Equal to sqrt(200 / dpi). A 200 dpi screen gives 1, 400 dpi gives about
                    // 0.707 and 100 dpi gives about 1.414, so denser screens scale input down.
                    _inputScaleFactor = Mathf.Sqrt(defaultDpi)/Mathf.Sqrt(Screen.dpi);
                }
                else
                {
                    _inputScaleFactor = 1;
                }
            }
            return _inputScaleFactor;
        }
    }


    /// <summary>
    /// Input names are matched by exact string, so each must equal the name of a configured axis or
    /// button.
    /// </summary>
    public const string JumpString = "Jump";
    public const string JumpLandString = "JumpLand";
    public const string CnCamNavHorizontalInputString = "CnCamNavHorizontal";
    public const string CnCamNavVerticalInputString = "CnCamNavVertical";
    public const string CnHorizontalInputString = "CnHorizontal";
    public const string CnHorizontal1InputString = "CnHorizontal1";
    public const string CnVerticalInputString = "CnVertical";
    public const string CnVertical1InputString = "CnVertical1";
    public const string CnFireInputString = "CnFire";
    public const string CnRFireInputString = "CnRFire";
    public const string CnAimInputString = "CnAim";
    public const string CnAim1InputString = "CnAim1";
    public const string CnReloadInputString = "CnReload";
    public const string CnThrowGrenadeInputString = "CnThrowGrenade";
    public const string CnCycleWeaponInputString = "CnCycleWeapons";

    #endregion

    #region Data_Strings
    /// <summary>
    /// GameConfigurationDataString and CharacterConfigurationDataString drop the "Data" part in
    /// their values.
    /// </summary>
    public const string CurrencyDataString = "CurrencyData";
    public const string WeaponDataString = "WeaponData";
    public const string PlayerGameProgressDataString = "PlayerGameProgressData";
    public const string GameConfigurationDataString = "GameConfiguration";
    public const string CharacterConfigurationDataString = "CharacterConfiguration";
    public const string PlayerProfileDataString = "PlayerProfileData";
    #endregion

    #region AUDIO_STRING

    /// <summary>
    /// Audio names contain spaces and mixed case, and must match exactly.
    /// </summary>
    public const string StartingMusicString = "Starting Music";
    public const string GamePlayLiveMusicString = "Game Play Live Music";
    public const string LoadingMusicString = "Loading Music";

    /// <summary>
    /// The value carries a trailing "2" that the constant's name does not.
    /// </summary>
    public const string GunChangeString = "Gun Change2";

    public const string OkAndSaveString = "Ok and Save";
    public const string WinCongratulationsString = "WIN - Congratulations";

    public const string DeathSoundString = "Death Sound";

    public const string ZoomInString = "Zoomin";
    public const string ZoomOutString = "Zoomout";


    /// <summary>
    /// Category names for grouping sounds into music and effects.
    /// </summary>
    public const string MusicCategoryName = "Music";
    public const string SFXCategoryName = "SFX";




    public const string WantExit = "WantExit";
    public const string WantLogOut = "WantLogOut";




    /// <summary>
    /// A message players read, unlike the keys around it, so editing it changes on-screen text.
    /// </summary>
    public const string propackActivated = "You got it for 10 Minutes.";

    /// <summary>
    /// Each of these values equals its name. Renaming a constant leaves the stored key unchanged,
    /// but editing the value changes it.
    /// </summary>
    public const string SD = "SD";
    public const string TWIFI = "TWIFI";
    public const string UpdateVersion = "UpdateVersion";
    public const string EnjoyVersion = "EnjoyVersion";
    public const string showInternetDefualt = "showInternetDefualt";
    public const string SycFailMsg = "SycFailMsg";
    public const string roomFull = "roomFull";
    public const string slowSpeedDisconnect = "slowSpeedDisconnect";
    public const string aWSErrorLater = "aWSErrorLater";

    public const string DBD1 = "DBD1";
    public const string DBD2 = "DBD2";
    public const string DBD3 = "DBD3";
    public const string DBD3OR = "DBD3OR";
    public const string DBD4 = "DBD4";
    public const string DBD5 = "DBD5";
    public const string DBD6 = "DBD6";
    public const string DBD7 = "DBD7";
    public const string DBD8 = "DBD8";
    public const string DBD9 = "DBD9";

    public const string DBD11 = "DBD11";
    public const string DBD12 = "DBD12";
    public const string DBD12OR = "DBD12OR";
    public const string DBD13 = "DBD13";
    public const string DBD14 = "DBD14";
    public const string DBD15 = "DBD15";
    public const string DBD16 = "DBD16";
    public const string DBD17 = "DBD17";
    public const string DBD18 = "DBD18";
    public const string DBD18OR = "DBD18OR";
    public const string DBDS0 = "DBDS0";
    public const string DBDS1 = "DBDS1";
    public const string DBDS2 = "DBDS2";
    public const string DBDS3 = "DBDS3";
    public const string DBDS4 = "DBDS4";
    public const string DBDS5 = "DBDS5";
    public const string DBDS6 = "DBDS6";
    public const string DBDS6OR = "DBDS6OR";
    public const string DBDS7 = "DBDS7";
    public const string DBDS8 = "DBDS8";
    public const string DBDS8OR = "DBDS8OR";
    public const string DBDS9 = "DBDS9";
    public const string LogoutTip = "LogoutTip";


    /// <summary>
    /// Not1 to Not17 follow the same rule: each value equals its name.
    /// </summary>
    public const string Not1 = "Not1";
    public const string Not2 = "Not2";
    public const string Not3 = "Not3";
    public const string Not4 = "Not4";
    public const string Not5 = "Not5";
    public const string Not6 = "Not6";
    public const string Not7 = "Not7";
    public const string Not8 = "Not8";
    public const string Not9 = "Not9";
    public const string Not10 = "Not10";
    public const string Not11 = "Not11";
    public const string Not12 = "Not12";
    public const string Not13 = "Not13";
    public const string Not14 = "Not14";
    public const string Not15 = "Not15";
    public const string Not16 = "Not16";
    public const string Not17 = "Not17";
    /// <summary>
    /// Literal English display text rather than a key.
    /// </summary>
    public const string PlayRequest = "sent you a play request";
    public const string ChallengeText = "Challenge you to Play!";
    #endregion

    #region BUTTONS_SPRITE_NAME
    /// <summary>
    /// Sprite names are matched by exact string and are mostly lowercase.
    /// </summary>
    public const string BottomBarSpriteString = "bottombar";
    public const string TopBarSpriteString = "topbar";
    public const string ButtonbgSpriteString = "buttonbg";
    public const string ThumbnailbgSpriteString = "thumbnailbg";
    public const string ThumbnailSelectSpriteString = "thumbnailselected";
    public const string GunSelectGunBGSpriteString = "GunThumbnails_BG";
    public const string GunSelectGunBGHoverSpriteString = "ThumbnailHover_BG";
    #endregion

    #region RESOURCE_FILES_NAMES
    /// <summary>
    /// Paths relative to a Resources folder, with '/' separators and no file extension, as
    /// Resources.Load expects.
    /// </summary>
    public const string character = "UI/Character";
    public const string mainMenuBG = "BG/MainMenuBG";
    public const string screenShotBG = "BG/ScreenShotBG";
    public const string equipmentBG = "BG/EquipmentsBG";
    public const string gunselectBG = "BG/GunSelectBG";
    public const string creditsBG = "BG/CreditsBG";

    public const string cratePopupBG = "CrateUi/OrangeBG";
    public const string cratePopupButton = "CrateUi/OrangeButton";
    public const string scoreboardBG = "BG/ScoreboardBG";

    public const string CashGold = "Popup/CashGold";
    public const string Exp = "Popup/Exp";
    public const string Gold = "Popup/Gold";
    public const string Diamond = "Popup/Diamond";
    public const string Grenade = "Popup/Grenade";
    public const string GunUpgrade = "Popup/GunUpgrade";
    public const string MaxCash = "Popup/MaxCash";
    public const string MedKit = "Popup/MedKit";
    public const string MedkitRemoter = "Popup/MedkitRemoter";
    public const string MinCash = "Popup/MinCash";
    public const string MissonCoin = "Popup/MissonCoin";
    public const string Player5 = "Popup/Player5";
    public const string Propack = "Popup/Propack";
    public const string RandomGun = "Popup/RandomGun";
    public const string Remoter = "Popup/Remoter";
    public const string RemoterGrenadeMedkit = "Popup/RemoterGrenadeMedkit";
    public const string SurvivalPackage = "Popup/SurvivalPackage";
    public const string PopupGreen = "Popup/GreenBtn";
    #endregion

    #region Audio_Files

    public const string HideDefault = "HideDefault";
    public const string Melee = "Melee";
    public const string SwitchWeapon = "switchweapon";

    public const string DryFire = "dryfire";
    public const string BulletDrop = "bulletdrop";


    /// <summary>
    /// These sound names differ from their constant names, for example BholeImpact is "impact" and
    /// BloodImpact is "fleshimpact".
    /// </summary>
    public const string BholeImpact = "impact";
    public const string BloodImpact = "fleshimpact";
    public const string Explosion = "explosion";
    public const string GlassBreakEffect = "glassbreak";
    public const string SlugImpact = "slugImpact";
    public const string SawImpact = "sawimpact";


    public const string ClanSound = "ClanScreenSound";
    public const string ProfileButtonClick = "ProfileButton";
    public const string ClanButtonClick = "ClanButtonClick";
    public const string InviteButtonClick = "InviteButton";
    public const string ClanMenu = "";
    public const string PopUp = "";
    public const string MenuConfirm = "";
    public const string CrateButtonClick = "";
    public const string CommanButtonClick = "";
    public const string MaleHurt = "";
    public const string FemaleHurt = "";
    #endregion

    /// <summary>
    /// Copies of Unity's static vector and quaternion properties, taken once. readonly stops
    /// reassignment, and because these are structs, callers only ever get copies.
    /// </summary>
    public static readonly Vector3 vector3Up = Vector3.up;
    public static readonly Vector2 vector2Up = Vector2.up;
    public static readonly Vector3 vector3Down = Vector3.down;
    public static readonly Vector3 vector3Left = Vector3.left;
    public static readonly Vector3 vector3Right = Vector3.right;
    public static readonly Vector3 vector3Back = Vector3.back;
    public static readonly Vector3 vector3Forward = Vector3.forward;
    public static readonly Vector3 vector3Zero = Vector3.zero;
    public static readonly Vector2 vector2Zero = Vector2.zero;
    public static readonly Vector3 vector3One = Vector3.one;
    public static readonly Quaternion quaternionIdentity = Quaternion.identity;

    /// <summary>
    /// A snapshot of the screen size taken at type initialization. Both fields are public and
    /// writable, and they are not updated on resize or rotation.
    /// </summary>
    public static int screenWidth = Screen.width;
    public static int screenHeight = Screen.height;

    /// <summary>
    /// BackwardSlash holds "/", and ForeardSlash's literal "\\" is a single backslash character
    /// once escaped.
    /// </summary>
    public const string BackwardSlash = "/";
    public const string ForeardSlash = "\\";
    
}
}
