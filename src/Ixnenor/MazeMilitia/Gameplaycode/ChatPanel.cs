/*
 * Shows short-lived chat lines during play: Start subscribes two handlers to PhotonChatPeer's room
 * and broadcast message events, and OnDestroy removes them. Text from remote players and the local
 * player's own sent text both go through AddMessageToMessageLog. It writes the newest line into
 * the chat log label of whichever in-game screen is active. One stored coroutine handle lets each
 * new message restart a three-second timer that hides both labels again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using torrelio.networking.mazemilitia;
using UnityEngine.UI;
using MovementEffects;
using System.Collections;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ChatPanel : MonoBehaviour
    {
        public GameObject commanMessagePrefab;
        public GameObject broadcastMessagePrefab;
        public GameObject myBroadcastMessagePrefab;
        public GameObject myMessagePrefab;
        public ChatingPlayer chatPlayerPrefab;
        public Transform playerListContainer;
        public Transform messageListContainer;
        public InputField messageInputField;
        public ScrollRect messageScrollRect;
        public List<ChatingPlayer> chatingPlayers = new List<ChatingPlayer>();
        private CoroutineHandle _messageLogDisabler;
        private bool _isOnToggle;

        private void Start()
        {
            MethodRegistration();
        }

        private void OnDestroy()
        {
            // Removes the handlers that MethodRegistration added, so a destroyed panel stops
            // receiving message callbacks.
            PhotonChatPeer.messageReceived -= ChatMessageReceived;
            PhotonChatPeer.broadcastMessageReceived -= BroadcastMessageReceived;
        }

        public void OnEnable()
        {
        }

        private void BroadcastMessageReceived(PhotonPlayer sender, string message)
        {
            // Lines from the local player are skipped because SendMessageButtonClicked already
            // logs the player's own text with a "Me : " prefix.
            if (!sender.IsLocal)
            {
                AddMessageToMessageLog(sender.NickName + " : " + message);
            }
        }

        private void ChatMessageReceived(PhotonPlayer sender, string message)
        {
            if (!sender.IsLocal)
            {
                AddMessageToMessageLog(sender.NickName + " : " + message);
            }
        }

        /// <summary>
        /// The label holds only the newest message, since each call replaces its text. The two
        /// screens are checked separately, so either or both may show it.
        /// </summary>
        private void AddMessageToMessageLog(string message)
        {
            if (MainMenuManager.Instance.inGamePlayui.gameObject.activeInHierarchy)
            {
                MainMenuManager.Instance.inGamePlayui.chatMessageLog.text = message;
                MainMenuManager.Instance.inGamePlayui.chatMessageLog.gameObject.SetActive(true);
            }
            if (MainMenuManager.Instance.inGameRespawn.gameObject.activeInHierarchy)
            {
                MainMenuManager.Instance.inGameRespawn.chatMessageLog.text = message;
                MainMenuManager.Instance.inGameRespawn.chatMessageLog.gameObject.SetActive(true);
            }
            // Killing the previous handle before starting a new one restarts the countdown. For
            // example, messages at 0s and 2s keep the label visible until 5s, not 3s.
            Timing.KillCoroutines(_messageLogDisabler);
            _messageLogDisabler = Timing.RunCoroutine(MessageLogDisabler());
        }

        private void AddMessageToMessageBox(string message, GameObject prefab)
        {
        }

        private void ScrollingAdjustment()
        {
        }

        /// <summary>
        /// Start calls this, and each call adds one more subscription to each event.
        /// </summary>
        public void MethodRegistration()
        {
            PhotonChatPeer.messageReceived += ChatMessageReceived;
            PhotonChatPeer.broadcastMessageReceived += BroadcastMessageReceived;
        }

        private void FillPlayerList()
        {
        }

        public void CloseChat(bool compulsary = false)
        {
        }

        private IEnumerator<float> ClearPlayerList()
        {
            yield return 0f;
        }

        private IEnumerator<float> ClearChat()
        {
            yield return 0f;
        }

        /// <summary>
        /// Hides both labels whichever one was shown. SetActive(false) on a label that is already
        /// inactive changes nothing.
        /// </summary>
        private IEnumerator<float> MessageLogDisabler()
        {
            yield return Timing.WaitForSeconds(3f);
            MainMenuManager.Instance.inGamePlayui.chatMessageLog.gameObject.SetActive(false);
            MainMenuManager.Instance.inGameRespawn.chatMessageLog.gameObject.SetActive(false);
        }

        public void SendMessageButtonClicked()
        {
            // The trimmed text is written back to the field, so input of only spaces becomes empty
            // and is not sent. For example, "  hi " is sent as "hi".
            messageInputField.text = messageInputField.text.Trim();
            if (!string.IsNullOrEmpty(messageInputField.text))
            {
                PhotonChatPeer.BroadcastMessageInRoom(messageInputField.text);
                AddMessageToMessageLog("Me : " + messageInputField.text);
                // The field is cleared only after it has been sent and logged, since both of those
                // steps read its text.
                messageInputField.text = string.Empty;
            }
        }

        public void OnSelectAllButtonClicked()
        {
        }
    }
}
