/*
 * Drives the end-of-round scoreboard: enabling the panel ranks players by kill count, builds one
 * row per player, computes and credits the round's XP, gold and cash, and runs level-up checks.
 * Rows are made by writing each player's stats into the shared scoreboardPlayerPrefab and
 * instantiating a copy into the container. Two LeanTween countdowns start together: one restarts
 * the round with a screen fade, the other may reveal the play-again button in quick play. The
 * cached handles restartLtDescr and scoreToBonusLtDescr are shared by the ad pause/resume, stop
 * and completion paths. An optional ad-gated 2x claim credits the same totals a second time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.ixnenor.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using MovementEffects;
using UnityEngine.Networking;
using DG.Tweening;
using System;
using MonoBehaviourExtension = Ixnenor.MazeMilitia.Gameplaycode.MonoBehaviourExtension;
using Constants = Ixnenor.MazeMilitia.Gameplaycode.Constants;
using Utility = Ixnenor.MazeMilitia.Gameplaycode.Utility;
using Debug = UnityEngine.Debug;
using ScoreboardPlayer = Ixnenor.MazeMilitia.Gameplaycode.ScoreboardPlayer;
using GamePlayEventSync = Ixnenor.MazeMilitia.Gameplaycode.GamePlayEventSync;
using GameManager = Ixnenor.MazeMilitia.Gameplaycode.GameManager;

namespace torrelio.ui.mazemilitia
{
    public partial class ScoreboardPanel : MonoBehaviour
    {
        public DidNotClaimBonusPopup didNotClaimBonusPopup;
        public ScoreboardPlayer scoreboardPlayerPrefab;
        public RectTransform containerTransform;
        public Text gameRestartText;
        public Text levelText;
        public Text playerName;
        public Text cashText;
        public Text goldText;
        public Text diamondText;
        public Text roundCompleteText;
        public Text victoryText;
        public Image levelImage;
        public Image backgroundImage;
        public Slider levelSlider;
        public Image levelUpLevelImage;
        public Button playAgainButton;
        public GameObject levelUpPopup;
        public Slider xpSlider;
        public Slider twoXpSlider;
        public Text rewardXpText;
        public Text rewardGoldText;
        public Text rewardCashText;
        /// <summary>
        /// Starts true on every enable and is cleared only by the 2x bonus, so
        /// PlayAgainButtonClicked shows the unclaimed-bonus popup until the bonus is taken.
        /// </summary>
        [HideInInspector]
        public bool didNotClaimBonus = true;
        public Text expTextStatus;
        public Text expRatioText;
        public Button twoXClaimButton;
        [HideInInspector]
        public bool IsGameVictory;
        public FlashAnimation[] animations;
        [HideInInspector]
        public float totalXP;
        [HideInInspector]
        public int totalGold;
        [HideInInspector]
        public int totalCash;
        public System.Action scoreboardCountDownCompleted;

        /// <summary>
        /// Handle of the running restart countdown, or null when none runs; AdOpened, AdClosed and
        /// StopRestartCountDown act on it only when it is set.
        /// </summary>
        private LTDescr restartLtDescr;
        /// <summary>
        /// Handle of the countdown that leads to ShowPlayAgainButton; it is cancelled only inside
        /// StopRestartCountDown.
        /// </summary>
        private LTDescr scoreToBonusLtDescr;
        private List<PlayerManager> sortedPlayerList = new List<PlayerManager>();
        /// <summary>
        /// Set on the first level gained in a CheckLevelUpgrader pass so "OldLevel" records the
        /// level from before the first step, not an intermediate one.
        /// </summary>
        private bool oldLevelSaved;
        /// <summary>
        /// 1-based position of the local player in the kill-sorted list, set by FillContainer and
        /// read by SetRewards.
        /// </summary>
        private int _myRank;
        private static System.Action cfp;

        /// <summary>
        /// Called once the restart countdown and fade-in have finished; if no GameManager exists,
        /// nothing restarts.
        /// </summary>
        void OnScoreBoardCountDownCompleted()
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.RestartRoundAgain();
            }
        }

        /// <summary>
        /// Through StopRestartCountDown, this also cancels the bonus countdown, but only when a
        /// restart countdown is active.
        /// </summary>
        public void OnGameRestart()
        {
            MainMenuManager.Instance.mainMenuHeading.gameObject.SetActive(false);
            if (this.restartLtDescr != null)
            {
                StopRestartCountDown();
            }
        }

        public void OnLocalPlayerRespawn()
        {
            if (this.restartLtDescr != null)
            {
            }
        }

        /// <summary>
        /// Only the restart countdown is paused while an ad is shown; the bonus countdown keeps
        /// running.
        /// </summary>
        public void AdOpened()
        {
            if (restartLtDescr != null)
            {
                LeanTween.pause(restartLtDescr.uniqueId);
            }
        }

        public void AdClosed()
        {
            if (restartLtDescr != null)
            {
                LeanTween.resume(restartLtDescr.uniqueId);
            }
        }

        /// <summary>
        /// Leaving is blocked behind the popup while the 2x bonus is unclaimed; once claimed, the
        /// flag is reset and the player disconnects.
        /// </summary>
        public void PlayAgainButtonClicked()
        {
            if (didNotClaimBonus)
            {
                didNotClaimBonusPopup.gameObject.SetActive(true);
            }
            else
            {
                playAgainButton.gameObject.SetActive(false);
                didNotClaimBonus = true;
                MainMenuManager.Instance.inGamePlayui.OnDisconnectButton();
            }
        }

        /// <summary>
        /// Tweens the displayed cash from its current text to the new value over one second.
        /// Convert.ToInt32 throws a FormatException if the label does not hold an integer.
        /// </summary>
        public void ChangeCashText(string cash)
        {
            AudioManager.Instance.PlaySFX("Gold & Cash");
            // Each tween update truncates the float to an int, so the label counts up in whole
            // units.
            LeanTween.value(cashText.gameObject, Convert.ToInt32(cashText.text), float.Parse(cash), 1f).setOnUpdate((float val) => {
                cashText.text = ((int)val).ToString();
            });
        }

        public void ChangeGoldText(string gold)
        {
            AudioManager.Instance.PlaySFX("Gold & Cash");
            LeanTween.value(goldText.gameObject, Convert.ToInt32(goldText.text), float.Parse(gold), 1f).setOnUpdate((float val) => {
                goldText.text = ((int)val).ToString();
            });
        }

        /// <summary>
        /// Only the "cash" and "gold" keys update a label; any other property name is ignored.
        /// </summary>
        public void ValueChanged(string propertyname, object value)
        {

            switch (propertyname)
            {

                case ("cash"):
                    ChangeCashText(value.ToString());
                    break;
                case ("gold"):
                    ChangeGoldText(value.ToString());
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Cancels both countdowns and nulls their handles so later pause, resume or stop calls do
        /// nothing.
        /// </summary>
        public void StopRestartCountDown()
        {
            if (this.restartLtDescr != null)
            {
                LeanTween.cancel(restartLtDescr.uniqueId);
                this.restartLtDescr = null;
            }
            if(scoreToBonusLtDescr != null)
            {
                LeanTween.cancel(scoreToBonusLtDescr.uniqueId);
                scoreToBonusLtDescr = null;
            }
        }

        /// <summary>
        /// Each pass subtracts the current level's requirement and levels up. Example: Level 3,
        /// Experience 250, requirements 100 for level 3 and 120 for level 4, give 150 at level 4,
        /// then 30 at level 5, and the loop stops if level 5 needs more than 30.
        /// </summary>
        public void CheckLevelUpgrader()
        {
            while (DataManager.Instance.Gamedata.Experience >= DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level])
            {
                if (!oldLevelSaved)
                {
                    oldLevelSaved = true;
                    PlayerPrefs.SetInt("OldLevel", DataManager.Instance.Gamedata.Level);
                }
                DataManager.Instance.Gamedata.Experience = DataManager.Instance.Gamedata.Experience - DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level];
                // The level only increments up to 50, but the loop still subtracts while
                // experience covers the requirement.
                if (DataManager.Instance.Gamedata.Level <= 49)
                {
                    DataManager.Instance.Gamedata.Level++;
                }
            }
            if (oldLevelSaved)
            {
                PlayerPrefs.SetInt("NewLevel", DataManager.Instance.Gamedata.Level);
            }
            // The popup, cloud sync and analytics run only when the recorded old and new levels
            // differ; the saved flag is cleared only on this branch.
            if (PlayerPrefs.GetInt("OldLevel") != PlayerPrefs.GetInt("NewLevel") && oldLevelSaved)
            {
                oldLevelSaved = false;
                MainMenuManager.Instance.LoadSprite(levelUpLevelImage, "LevelMedals/" + DataManager.Instance.Gamedata.Level);
                TopBarValues();
                LevelUpPopupEnable();
                AWSManager.Instance.SynchronizeCognitoData(null, true);
                Analytics.LogEventWithParam("LevelUpgrade", "levelNo", DataManager.Instance.Gamedata.Level);
            }
            else
            {
                TopBarValues();
            }
            // Saved after any level change so the reduced experience and new level persist
            // together.
            DataManager.Instance.SaveGameData(false);
        }

        /// <summary>
        /// PlayerPrefs.GetInt returns 0 for a missing key, so this also runs when "Tutorial" was
        /// never stored.
        /// </summary>
        public void TutorialInScoreboard()
        {
            if (PlayerPrefs.GetInt("Tutorial") == 0)
            {
                StopRestartCountDown();
                gameRestartText.transform.parent.gameObject.SetActive(false);
                twoXClaimButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Starts two countdowns at once. The first writes the remaining time into gameRestartText
        /// each tick and on completion fades in, restarts the round and fades out a second later.
        /// The second, on completion, starts ShowPlayAgainButton.
        /// </summary>
        public void StartRestartCountDown()
        {
            gameRestartText.transform.parent.gameObject.SetActive(true);
            restartLtDescr = UIManager.Instance.StartCountDown(DataManager.Instance.timeToWaitAfterRoundLimitReached, SetRestartInTimeText, () =>
            {
                ScreenFader.Instance.FadeIn(0.2f, null, () =>
                {
                    OnCountDownCompleted();
                    this.InvokeAction(() => {
                        ScreenFader.Instance.Fadeout();
                    }, 1);
                });
                // Cleared here as well as in OnCountDownCompleted because the fade callback runs
                // later than this completion action.
                this.restartLtDescr = null;
            });

            scoreToBonusLtDescr = UIManager.Instance.StartCountDown(DataManager.Instance.timeToWaitScoreToBonusLimitReached, null, ()=> {
                Timing.RunCoroutine(ShowPlayAgainButton());
                scoreToBonusLtDescr = null;
            });
        }
        
        /// <summary>
        /// A MEC coroutine that does work only in quick play while connected. Inside a room that
        /// has reached the round limit it leaves the room and polls up to six times, one second
        /// apart, for the departure before showing the button; if it never leaves, nothing is
        /// shown.
        /// </summary>
        IEnumerator<float> ShowPlayAgainButton()
        {
            if (PhotonNetwork.connected && NetworkManager.Instance.IsQuickJoin)
            {
                if (PhotonNetwork.inRoom)
                {
                    if (PhotonPropertiesHelper.GetNoOfRoundsPlayedProperty() >= DataManager.Instance.continousRoundsInQuickPlay)
                    {
                        NetworkManager.Instance.LeaveRoom();
                        int count = 0;
                        // count runs 0 to 5, so the room state is checked at most six times.
                        while (count <= 5)
                        {
                            if (!PhotonNetwork.inRoom)
                            {
                                playAgainButton.gameObject.SetActive(true);
                                // Once the button is shown, the restart countdown is cancelled so
                                // the round does not restart under the player.
                                StopRestartCountDown();
                                gameRestartText.transform.parent.gameObject.SetActive(false);
                                if (NetworkManager.Instance.IsQuickJoin) {
                                    AWSManager.Instance.updateLeaderboard(DataManager.Instance.Gamedata.Kills.ToString());
                                }
                                break;
                            }
                            else
                            {
                                count++;
                                yield return Timing.WaitForSeconds(1);
                            }
                        }

                    }
                }
                else
                {
                    playAgainButton.gameObject.SetActive(true);
                    StopRestartCountDown();
                    gameRestartText.transform.parent.gameObject.SetActive(false);
                    if (NetworkManager.Instance.IsQuickJoin) {
                        AWSManager.Instance.updateLeaderboard(DataManager.Instance.Gamedata.Kills.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Clears both handles, restarts the round, then empties the rows 1.5 seconds later so the
        /// old scoreboard is not removed before the restart.
        /// </summary>
        private void OnCountDownCompleted()
        {
            gameRestartText.transform.parent.gameObject.SetActive(false);
            this.restartLtDescr = null;
            scoreToBonusLtDescr = null;
            OnScoreBoardCountDownCompleted();
            this.InvokeAction(LateEmptyContainer, 1.5f);
        }

        void LateEmptyContainer()
        {
            EmptyContainer();
        }

        private void SetRestartInTimeText(float value)
        {
            Utility.SetTimeInText(value, gameRestartText);
        }

        /// <summary>
        /// Falls back to every PlayerManager in the scene when the GameManager list is empty. The
        /// comparer orders by kill count, and row index plus one becomes the rank shown.
        /// </summary>
        private void FillContainer()
        {
            sortedPlayerList = new List<PlayerManager>(GameManager.Instance.playerList.Values);
            if (sortedPlayerList == null || sortedPlayerList.Count == 0)
            {
                PlayerManager[] playerManagers = FindObjectsOfType<PlayerManager>();
                sortedPlayerList = Utility.GetListOfArray<PlayerManager>(playerManagers);
            }
            sortedPlayerList.Sort(new PlayerManagerOrderingClassOnKillCount());
            for (int i = 0; i < sortedPlayerList.Count; i++)
            {
                // With several local players, the last one found sets the rank.
                if (sortedPlayerList[i].IsLocalPlayer())
                {
                    _myRank = i+1;
                }
                // The prefab is changed in place and then cloned, so every field, including the
                // medal toggles, must be rewritten on each pass or the previous row's values carry
                // over.
                scoreboardPlayerPrefab.border.gameObject.SetActive(sortedPlayerList[i].IsLocalPlayer());
                scoreboardPlayerPrefab.first.gameObject.SetActive(false);
                scoreboardPlayerPrefab.second.gameObject.SetActive(false);
                scoreboardPlayerPrefab.third.gameObject.SetActive(false);

                scoreboardPlayerPrefab.rankText.text = (i + 1).ToString();
                // Ranks 1 to 3 turn on one medal each; rank 4 and lower show none.
                if (scoreboardPlayerPrefab.rankText.text == "1")
                {
                    scoreboardPlayerPrefab.first.gameObject.SetActive(true);
                }
                else if (scoreboardPlayerPrefab.rankText.text == "2")
                {
                    scoreboardPlayerPrefab.second.gameObject.SetActive(true);
                }
                else if (scoreboardPlayerPrefab.rankText.text == "3")
                {
                    scoreboardPlayerPrefab.third.gameObject.SetActive(true);
                }

                scoreboardPlayerPrefab.playerNameText.text = sortedPlayerList[i].playerId.PlayerName;
                scoreboardPlayerPrefab.deathText.text = sortedPlayerList[i].playerMissionProgress.NoOfDeaths.ToString();
                scoreboardPlayerPrefab.killsText.text = sortedPlayerList[i].playerMissionProgress.NoOfKills.ToString();
                scoreboardPlayerPrefab.headShotText.text = sortedPlayerList[i].playerMissionProgress.NoOfHeadShots.ToString();

                scoreboardPlayerPrefab.grenadeKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfGrenadeKill.ToString();
                scoreboardPlayerPrefab.remoterKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfRemoterKill.ToString();
                scoreboardPlayerPrefab.longShot.text = sortedPlayerList[i].gamePlayEventSync.NoOfLongShot.ToString();
                scoreboardPlayerPrefab.revenge.text = sortedPlayerList[i].gamePlayEventSync.NoOfRevenge.ToString();
                scoreboardPlayerPrefab.meleeKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfMeleeKill.ToString();
                scoreboardPlayerPrefab.survivor.text = sortedPlayerList[i].gamePlayEventSync.NoOfSurvivor.ToString();
                scoreboardPlayerPrefab.doubleKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfDoubleKill.ToString();
                scoreboardPlayerPrefab.tripleKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfTripleKill.ToString();
                scoreboardPlayerPrefab.multiKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfMultiKill.ToString();
                scoreboardPlayerPrefab.ultraKill.text = sortedPlayerList[i].gamePlayEventSync.NoOfUltraKill.ToString();
                scoreboardPlayerPrefab.killingSpree.text = sortedPlayerList[i].gamePlayEventSync.NoOfKillingSpree.ToString();
                scoreboardPlayerPrefab.bloodThirsty.text = sortedPlayerList[i].gamePlayEventSync.NoOfBloodThirsty.ToString();
                scoreboardPlayerPrefab.rampage.text = sortedPlayerList[i].gamePlayEventSync.NoOfRampage.ToString();
                scoreboardPlayerPrefab.dominating.text = sortedPlayerList[i].gamePlayEventSync.NoOfDominating.ToString();
                scoreboardPlayerPrefab.unstoppable.text = sortedPlayerList[i].gamePlayEventSync.NoOfUnstoppable.ToString();
                scoreboardPlayerPrefab.godLike.text = sortedPlayerList[i].gamePlayEventSync.NoOfGodLike.ToString();
                // Cloned into the container without keeping world position, then scale is forced
                // to one.
                Instantiate(scoreboardPlayerPrefab.gameObject, containerTransform.transform, false).transform.localScale = Constants.vector3One;

            }
        }

        /// <summary>
        /// Destroys every ScoreboardPlayer under this panel, then every container child except the
        /// first. Destroy is deferred to the end of the frame, so childCount does not shrink while
        /// looping.
        /// </summary>
        private void EmptyContainer()
        {
            ScoreboardPlayer[] scoreboardPlayers = GetComponentsInChildren<ScoreboardPlayer>();

            for (int i = 0; i < scoreboardPlayers.Length; i++)
            {
                Destroy(scoreboardPlayers[i].gameObject);
            }

            for (int i = 1; i < containerTransform.childCount; i++)
            {
                Destroy(containerTransform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Sets all three sliders to the current level's requirement as maximum and current
        /// experience as value, so it overwrites what setValues placed on the XP sliders.
        /// </summary>
        private void TopBarValues()
        {
            int level = DataManager.Instance.Gamedata.Level;

            xpSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[level];
            twoXpSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[level];
            levelSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[level];

            levelSlider.value = DataManager.Instance.Gamedata.Experience;
            xpSlider.value = DataManager.Instance.Gamedata.Experience;
            twoXpSlider.value = DataManager.Instance.Gamedata.Experience;

            MainMenuManager.Instance.LoadSprite(levelImage, "LevelMedals/" + level);

            levelText.text = string.Empty + level;
        }

        /// <summary>
        /// Split with a null separator splits on whitespace, so only the first word of the profile
        /// name is shown, uppercased; an empty name gives an empty label.
        /// </summary>
        private void SetTextInUI(string name)
        {
            string[] words = name.Split((char[])null);

            playerName.text = words[0].ToUpper();
        }

        /// <summary>
        /// Slides the popup to y -24 over half a second, showing it on start, and three seconds
        /// after arriving slides it back out.
        /// </summary>
        private void LevelUpPopupEnable()
        {
            LeanTween.moveLocalY(levelUpPopup, -24f, 0.5f).setOnStart(() =>
            {
                levelUpPopup.SetActive(true);
            }).setOnComplete(() =>
            {
                this.InvokeAction(LevelUpPopupDisable, 3);
            });
        }

        /// <summary>
        /// Moves the popup to y 55, then hides it once the move ends.
        /// </summary>
        private void LevelUpPopupDisable()
        {
            LeanTween.moveLocalY(levelUpPopup, 55f, 0.5f).setOnComplete(() =>
            {
                levelUpPopup.SetActive(false);
            });
        }

        /// <summary>
        /// Run on disable so the next enable starts with no countdowns, no victory flag and zeroed
        /// totals.
        /// </summary>
        private void ResetAllValues()
        {
            DebugHelper.Log("Stopping restart countdown from resetallvalues");
            StopRestartCountDown();
            IsGameVictory = false;
            totalXP = 0;
            totalCash = 0;
            totalGold = 0;
            xpSlider.value = 0;
            twoXpSlider.value = 0;
        }

        /// <summary>
        /// Order matters: FillContainer sets _myRank before SetRewards reads it, SetRewards
        /// computes totals before OnClaimButtonClicked credits them, and TopBarValues then shows
        /// the credited experience.
        /// </summary>
        void OnEnable()
        {
            Analytics.LogScreenView("Scoreboard");

            MainMenuManager.Instance.LoadSprite(backgroundImage, "BG/ScoreboardBG");

            playAgainButton.gameObject.SetActive(false);
            FillContainer();

            cashText.text = string.Empty + DataManager.Instance.Gamedata.Cash;
            goldText.text = string.Empty + DataManager.Instance.Gamedata.Gold;
            diamondText.text = string.Empty + DataManager.Instance.Gamedata.Diamond;

            didNotClaimBonus = true;

            SetTextInUI(DataManager.Instance.Gamedata.playerProfile.playerName);
            twoXClaimButton.gameObject.SetActive(true);
            rewardXpText.transform.localScale = Constants.vector3Zero;
            rewardGoldText.transform.localScale = Constants.vector3Zero;
            rewardCashText.transform.localScale = Constants.vector3Zero;

            SetRewards();
            // The base reward is credited automatically each time the panel is enabled; the 2x
            // button credits it again.
            OnClaimButtonClicked();

            TopBarValues();
            StartAnim();
        }

        void OnDisable()
        {
            EmptyContainer();
            ResetAllValues();
            MainMenuManager.Instance.UnloadResourceImage(levelImage);
            MainMenuManager.Instance.UnloadResourceImage(backgroundImage);
            MainMenuManager.Instance.UnloadResourceImage(levelUpLevelImage);
        }

        void StartAnim()
        {
            // Only the first three entries of animations are started.
            animations[0].StartAnimation();
            animations[1].StartAnimation();
            animations[2].StartAnimation();
        }

        /// <summary>
        /// Victory takes priority over rank. Without it, rank 2 and 3 get runner-up rewards, while
        /// rank 1 and any other rank get the plain round reward.
        /// </summary>
        public void SetRewards()
        {
            if (IsGameVictory)
            {
                victoryText.gameObject.SetActive(true);
                roundCompleteText.gameObject.SetActive(false);
                setValues(DataManager.Instance.victoryXp, DataManager.Instance.victoryGold, DataManager.Instance.victoryCash);
            }
            else
            {
                roundCompleteText.gameObject.SetActive(true);
                victoryText.gameObject.SetActive(false);
                switch (_myRank)
                {
                    case 2:
                        setValues(DataManager.Instance.runnerUpXp, DataManager.Instance.runnerUpGold, DataManager.Instance.runnerUpCash);
                        break;
                    case 3:
                        setValues(DataManager.Instance.secondRunnerUpXp, DataManager.Instance.secondRunnerUpGold, DataManager.Instance.secondRunnerUpCash);
                        break;
                    default:
                        setValues(DataManager.Instance.roundXp, DataManager.Instance.roundGold, DataManager.Instance.roundCash);
                        break;
                }
            }
        }

        /// <summary>
        /// XP is kills times the kill rate plus, per headshot, the difference between headshot and
        /// kill rates, plus the base XP. Example: rate 10 per kill, 25 per headshot, 4 kills, 1
        /// headshot, base 50: 40 + 15 + 50 = 105.
        /// </summary>
        public void setValues(int xp, int gold, int cash)
        {
            totalXP = UpdateChecker.Instance.XpPerKill1 * GameManager.Instance.LocalPlayer.playerMissionProgress.NoOfKills + GameManager.Instance.LocalPlayer.playerMissionProgress.NoOfHeadShots
                        * (UpdateChecker.Instance.XpPerHeadShot - UpdateChecker.Instance.XpPerKill1) + xp;
            expTextStatus.text = "XP Booster " + I2.Loc.LocalizationManager.GetTranslation("Disabled");

            expTextStatus.color = disableXpStatus;

            xpSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level];
            twoXpSlider.maxValue = DataManager.Instance.requiredXpForLevelUp[DataManager.Instance.Gamedata.Level];
            // The sliders and ratio text use the pre-booster total; boosters below change only
            // totalXP and the reward label.
            xpSlider.value = DataManager.Instance.Gamedata.Experience + totalXP;

            // The 2x slider shows experience plus twice the unboosted total: experience 30 with
            // 105 XP gives 240.
            twoXpSlider.value = totalXP + xpSlider.value;
            expRatioText.text = xpSlider.value + "/" + xpSlider.maxValue;

            // The boosters stack: 105 becomes 157 after the 1.5 multiplier, truncated by the int
            // cast, and 314 if the 2x booster is also active.
            if (DataManager.Instance.Gamedata.playerProfile.hasXp150BoostActivated || DataManager.Instance.Gamedata.XpBoosterPurchased)
            {
                totalXP = (int)(totalXP * 1.5f);
                expTextStatus.text = "+150% Booster";
                expTextStatus.color = enableXpStatus;
            }
            if (DataManager.Instance.Gamedata.playerProfile.hasXp200BoostActivated)
            {
                totalXP = (int)(totalXP * 2f);
                expTextStatus.text = "+200% Booster";
                expTextStatus.color = enableXpStatus;
            }
            rewardXpText.text = totalXP.ToString();

            totalGold = gold;
            rewardGoldText.text = totalGold.ToString();

            totalCash = cash;
            rewardCashText.text = totalCash.ToString();
        }

        /// <summary>
        /// Only the labels are doubled; the second credit itself is done by OnClaimButtonClicked.
        /// </summary>
        private void After2xBonus()
        {
            rewardXpText.text = (totalXP * 2).ToString();
            rewardGoldText.text = (totalGold * 2).ToString();
            rewardCashText.text = (totalCash * 2).ToString();

            expRatioText.text = xpSlider.value + "/" + xpSlider.maxValue;
        }

        /// <summary>
        /// Experience is added only while the level has an entry in requiredXpForLevelUp. Hardcore
        /// mode halves every credit: 157 XP gives 78 after the int cast.
        /// </summary>
        public void OnClaimButtonClicked()
        {
            if (DataManager.Instance.requiredXpForLevelUp.Count > DataManager.Instance.Gamedata.Level)
            {
                DataManager.Instance.Gamedata.Experience += (int)(totalXP * (GameModeManager.Instance.gameMode == GameMode.HardcoreMode ? 0.5f : 1));
            }
            DataManager.Instance.Gamedata.Cash += (int)(totalCash * (GameModeManager.Instance.gameMode == GameMode.HardcoreMode ? 0.5f : 1));
            DataManager.Instance.Gamedata.Gold += (int)(totalGold * (GameModeManager.Instance.gameMode == GameMode.HardcoreMode ? 0.5f : 1));

            DataManager.Instance.SaveGameData(true);

            // Runs after the save so any level-up is applied to the newly credited experience.
            CheckLevelUpgrader();
        }

        public void CheckAdAvailable()
        {
            // The button depends on the availability of the ad its click shows: an interstitial
            // while hosting a server, a reward video inside a Photon room or offline.
            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                // A Photon room is checked first, so a client in a room uses the reward video even
                // if a local server is also active.
                twoXClaimButton.gameObject.SetActive(HeyzapAdManager.Instance.IsRewardVideoAvailable());
            }
            else if (NetworkServer.active)
            {
                twoXClaimButton.gameObject.SetActive(HeyzapAdManager.Instance.IsInterstitialAvailable());
            }
            else
            {
                twoXClaimButton.gameObject.SetActive(HeyzapAdManager.Instance.IsRewardVideoAvailable());
            }
        }
        /// <summary>
        /// Clears the unclaimed flag before crediting so the play-again button no longer opens the
        /// bonus popup.
        /// </summary>
        public void On2xBonusProcess()
        {
            didNotClaimBonus = false;
            OnClaimButtonClicked();
            After2xBonus();
            Analytics.LogEvent("Dbonus_RC");
            twoXClaimButton.gameObject.SetActive(false);
        }
        /// <summary>
        /// Picks the ad type with the same priority as CheckAdAvailable; each path ends in
        /// On2xBonusProcess once its ad completes.
        /// </summary>
        public void OnX2ClaimButtonClicked()
        {
            if (PhotonNetwork.connected && PhotonNetwork.inRoom)
            {
                HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
                {
                    On2xBonusProcess();
                },null,false,"2xBonus_Score");
            }
            else if (NetworkServer.active)
            {
                HeyzapAdManager.Instance.ViewInterstitialAd(() =>
                {
                    On2xBonusProcess();  
                }, null, false, "2xBonus_Score");
            }
            else
            {
                HeyzapAdManager.Instance.ViewRewardBasedVideo(() =>
                {
                    On2xBonusProcess();
                }, () =>
                {
                    MainMenuManager.Instance.videoNotAvailablePopup
                    .OpenVideoNotAvailablePopup(() =>
                    {
                        On2xBonusProcess();
                    });
                }, false, "2xBonus_Score");
            }
        }
    }
}
