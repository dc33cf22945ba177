using System;
using System.Collections.Generic;
using Ixnenor.MazeMilitia.Gameplaycode;
using MovementEffects;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The match screen: the local player's health, armour and ammo, the round clock, the
    /// notification line, the waiting-for-others sign, the chat button and the medkit button.
    /// </summary>
    public class InGamePlayUI : MonoBehaviour
    {
        public GunStatus gunStatus;
        public RespawningUiPanel respawningUiPanel;
        public TimeSpan remainingTime;

        public Text healthText;
        public Text kevlarHealthText;
        public GameObject damageIndicator;
        public Text roundTimeText;
        public Text notificationText;
        public GameObject waitingForOthers;
        public GameObject chatButton;
        /// <summary>The latest chat message, shown for a while.</summary>
        public Text chatMessageLog;
        public GameObject optionMenuPanel;

        private const float DamageIndicatorTime = 0.5f;
        private const string Medkit = "Medkit";

        private PlayerHealth _playerHealth;
        private CoroutineHandle _roundTimer;
        private CoroutineHandle _notificationBlink;
        private CoroutineHandle _damageFlash;

        /// <summary>
        /// Counts the round down from seconds, once a second, telling the GameManager the time
        /// left. At zero the round ends: online the master sends the restart when its poll sees
        /// the time is up, on LAN or offline the server sends it at once.
        /// </summary>
        public void StartRoundTimeCountDown(int seconds)
        {
            Timing.KillCoroutines(_roundTimer);
            _roundTimer = Timing.RunCoroutine(RoundTimeCountDown(seconds).CancelWithDestroy(gameObject));
        }

        /// <summary>Leaves the match: a LAN host stops hosting and broadcasting, which ends the game, a LAN client leaves it; online, the room is left.</summary>
        public void OnDisconnectButton()
        {
            if (NetworkServer.active)
            {
                Prototype.NetworkLobby.LobbyManager.s_Singleton.StopHostRequest();
                Prototype.NetworkLobby.LobbyManager.s_Singleton.discovery.StopBroadcastOrReceiving();
            }
            else if (NetworkClient.active)
            {
                Prototype.NetworkLobby.LobbyManager.s_Singleton.StopClientClbk();
            }
            else if (PhotonNetwork.connected)
            {
                // Online, the player leaves the room (if still in it) for the main menu.
                if (PhotonNetwork.inRoom)
                {
                    NetworkManager.Instance.LeaveRoom();
                }
                Utility.LoadScene(Constants.MainMenuSceneName);
            }
        }

        /// <summary>Leaving from the unclaimed-bonus popup: the bonus is given up, and the player leaves as Play Again does.</summary>
        public void OnDisconnectFromDidNotClaim()
        {
            MainMenuManager.Instance.scoreboardPanel.didNotClaimBonus = false;
            MainMenuManager.Instance.scoreboardPanel.PlayAgainButtonClicked();
        }

        /// <summary>The medkit button: one of the medkits the player owns heals it, within the match's medkit limit.</summary>
        public void OnMedkitButton()
        {
            PlayerManager player = GameManager.Instance.LocalPlayer;
            if (player.weaponManager.weaponselector.UseEquipment(Medkit, DataManager.Instance.medKitUsageLimit))
            {
                player.playerHealth.MedKitUsed();
            }
        }

        public void StopRoundTimeCountDown()
        {
            Timing.KillCoroutines(_roundTimer);
        }

        private IEnumerator<float> RoundTimeCountDown(int seconds)
        {
            while (true)
            {
                remainingTime = TimeSpan.FromSeconds(seconds);
                roundTimeText.text = string.Format("{0:00}:{1:00}", (int)remainingTime.TotalMinutes, remainingTime.Seconds);
                GameManager.Instance.RoundTimeUpdated(remainingTime);

                if (seconds <= 0)
                {
                    break;
                }

                yield return Timing.WaitForSeconds(1f);
                seconds--;
            }

            GameManager.Instance.RpcRedirectToGameRestart();
        }

        /// <summary>
        /// Shows the message, blinking it blinkCount times (blinkInterval seconds on, then off),
        /// then leaves it shown until StopNotificationText.
        /// </summary>
        public void ShowNotificationBlink(string message, int blinkInterval, int blinkCount)
        {
            StopNotificationText();
            notificationText.text = message;
            _notificationBlink = Timing.RunCoroutine(BlinkNotification(blinkInterval, blinkCount).CancelWithDestroy(gameObject));
        }

        private IEnumerator<float> BlinkNotification(int blinkInterval, int blinkCount)
        {
            for (int i = 0; i < blinkCount; i++)
            {
                notificationText.gameObject.SetActive(true);
                yield return Timing.WaitForSeconds(blinkInterval);
                notificationText.gameObject.SetActive(false);
                yield return Timing.WaitForSeconds(blinkInterval);
            }

            notificationText.gameObject.SetActive(true);
        }

        public void StopNotificationText()
        {
            Timing.KillCoroutines(_notificationBlink);
            notificationText.gameObject.SetActive(false);
        }

        public void WaitingForOtherEnable()
        {
            waitingForOthers.SetActive(true);
        }

        public void WaitingForOtherDisable()
        {
            waitingForOthers.SetActive(false);
        }

        public void EnableChatButton()
        {
            chatButton.SetActive(true);
        }

        /// <summary>
        /// Shows the local player's health; showDamage flashes the damage indicator, as the
        /// health's change event asks when the player is hit.
        /// </summary>
        public void ShowHealth(bool showDamage)
        {
            healthText.text = ((int)LocalPlayerHealth().Health).ToString();

            if (showDamage)
            {
                Timing.KillCoroutines(_damageFlash);
                _damageFlash = Timing.RunCoroutine(FlashDamageIndicator().CancelWithDestroy(gameObject));
            }
        }

        public void ShowKevlarHealth()
        {
            kevlarHealthText.text = ((int)LocalPlayerHealth().KevlarHealth).ToString();
        }

        private IEnumerator<float> FlashDamageIndicator()
        {
            damageIndicator.SetActive(true);
            yield return Timing.WaitForSeconds(DamageIndicatorTime);
            damageIndicator.SetActive(false);
        }

        private void OnEnable()
        {
            GameManager.Instance.winMission += OnRoundEnded;
        }

        private void OnDisable()
        {
            if (GameManager.Instance)
            {
                GameManager.Instance.winMission -= OnRoundEnded;
            }
            DataManager.Instance.Gamedata.DeRegisterDataValueChangedEvent(MainMenuManager.Instance.scoreboardPanel.ValueChanged);
        }

        /// <summary>
        /// The round is over: the scoreboard shows the result, credits the rewards and counts down
        /// to the next round; in a quick-play room the player's new global rank shows first.
        /// </summary>
        private void OnRoundEnded(bool won)
        {
            ScoreboardPanel scoreboard = MainMenuManager.Instance.scoreboardPanel;
            scoreboard.IsGameVictory = won;
            Action showScoreboard = () =>
            {
                // The rewards credited as it opens count the cash and gold up.
                DataManager.Instance.Gamedata.DeRegisterDataValueChangedEvent(scoreboard.ValueChanged);
                DataManager.Instance.Gamedata.RegisterDataValueChangedEvent(scoreboard.ValueChanged);
                scoreboard.gameObject.SetActive(true);
                scoreboard.CheckAdAvailable();
                scoreboard.StartRestartCountDown();
            };
            if (PhotonNetwork.connected && NetworkManager.Instance.IsQuickJoin)
            {
                MainMenuManager.Instance.globalRank.postRankPanelAction = showScoreboard;
                MainMenuManager.Instance.globalRank.EnableInUi();
            }
            else
            {
                showScoreboard();
            }
        }

        /// <summary>
        /// The local player's health; from the first time it is shown, its change events keep the
        /// texts up to date.
        /// </summary>
        private PlayerHealth LocalPlayerHealth()
        {
            PlayerHealth health = GameManager.Instance.LocalPlayer.playerHealth;

            if (health != _playerHealth)
            {
                _playerHealth = health;
                health.healthValueChanged += ShowHealth;
                health.kevlarHealthValueChanged += ShowKevlarHealth;
            }

            return health;
        }
    }
}
