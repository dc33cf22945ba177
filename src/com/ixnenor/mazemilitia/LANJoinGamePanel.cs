/*
 * Lists LAN games found by discovery as cards placed in random free slots, which are the children
 * of searchingArea. broadcastResults and hosts are keyed by the sender's address, and
 * allreadyHaveHost holds the slot indices in use. OnServerDetected adds to all three,
 * RemoveFromHostList takes one entry out of each, and ClearHostList empties them on every
 * EnableInUi. A repeat broadcast only updates the player counts of the stored entry.
 */
using torrelio.ui.mazemilitia;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace com.ixnenor.mazemilitia
{
    public class LANJoinGamePanel : MonoBehaviour
    {
        public RectTransform searchingArea;
        public HostData hostPrefab;

        public Dictionary<string, BroadcastData> broadcastResults = new Dictionary<string, BroadcastData>();
        public Dictionary<string, HostData> hosts = new Dictionary<string, HostData>();
        /// <summary>
        /// Indices of searchingArea children that already hold a card.
        /// </summary>
        List<int> allreadyHaveHost = new List<int>();
        private int childNo;

        private void OnEnable()
        {
            Analytics.LogScreenView ("LanJoin");
            MainMenuManager.Instance.ManageBackButton();
        }

        public void EnableInUi()
        {
            MainMenuManager.Instance.SetBackButtonPressEvent(()=> {
                   UIManager.Instance.lan_CreateJoinPanel.EnableInUi();
                   DisableInUi();
            }, true);
            gameObject.SetActive(true);
            ClearHostList();
        }

        public void DisableInUi()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Random.Range with ints excludes its maximum, so picks fall in 0..childCount-1. It rolls
        /// again until a free slot comes up, which relies on the caller having returned when every
        /// slot is taken.
        /// </summary>
        Transform PlaceHostCard()
        {
            childNo = Random.Range(0, searchingArea.childCount);
            while (allreadyHaveHost.Contains(childNo))
            {
                childNo = Random.Range(0, searchingArea.childCount);
            }

            allreadyHaveHost.Add(childNo);
            Transform card = Instantiate(hostPrefab.gameObject, searchingArea.GetChild(childNo).transform, false).transform;
            // worldPositionStays is false and the anchored position is zeroed, so the card sits at
            // its slot's anchor.
            card.GetComponent<RectTransform>().anchoredPosition = Constants.vector3Zero;
            return card;
        }


        public void OnServerDetected(string fromAddress, string data)
        {
            DebugHelper.Log("Game Detected from LAN");
            // With all slots filled, every message is dropped, updates for known hosts included.
            if (allreadyHaveHost.Count == searchingArea.childCount)
            {
                return;
            }

            if (!broadcastResults.ContainsKey(fromAddress))
            {
                data = data.Trim();
                BroadcastData received = BroadcastData.DeserializeBroadcastData(data);
                broadcastResults.Add(fromAddress, BroadcastData.DeserializeBroadcastData(data));
                // The values are written onto the prefab before PlaceHostCard clones it, so
                // the new card starts with them.
                hostPrefab.ipAddress = fromAddress;
                hostPrefab.hostName.text = broadcastResults[fromAddress].gameName;
                hostPrefab.modeName.text = broadcastResults[fromAddress].gameMode;
                hostPrefab.gameMode = GameModeManager.Instance.GetGameModeBy(broadcastResults[fromAddress].gameMode);
                hostPrefab.availableText.text = "Available : " + broadcastResults[fromAddress].AvailablePlayerCount;
                hostPrefab.joinedText.text = "Joined : " + broadcastResults[fromAddress].JoinedPlayerCount;

                Transform card = PlaceHostCard();

                // The card's handlers are tied to the stored entry, which the else branch updates
                // on later broadcasts.
                broadcastResults[fromAddress].joinedValueChanged += card.GetComponent<HostData>().OnJoinedValueChanged;
                broadcastResults[fromAddress].availbleValueChanged += card.GetComponent<HostData>().OnAvailableValueChanged;

                hosts.Add(fromAddress, card.GetComponent<HostData>());
             

                card.SetAsLastSibling();
                card.localScale = Constants.vector3One;

                // The newest host's mode and map are also written to the mode select and game data
                // panels.
                UIManager.Instance.lan_ModeSelectPanel.CurrentGamemode = broadcastResults[fromAddress].gameMode;
                int index = received.mazeName.IndexOf(MapConstants.MAZE_EXTENSION);

                // When the extension constant occurs in the name, the last four characters are
                // cut; otherwise the whole name is uppercased.
                string mapName = index < 0 ? received.mazeName.ToUpper() : received.mazeName.Remove(received.mazeName.Length - 4, 4).ToUpper();
                UIManager.Instance.lan_GameDataSetPanel.mapName = mapName;
                
                UIManager.Instance.lan_GameDataSetPanel.MapSelectButtons(received.mazeName, true);
                MainMenuManager.Instance.UnloadResourceImage(UIManager.Instance.lan_GameDataSetPanel.SelectedMapImage);
            }
            else
            {
                BroadcastData received = BroadcastData.DeserializeBroadcastData(data);
                if (broadcastResults[fromAddress].AvailablePlayerCount != received.AvailablePlayerCount)
                    broadcastResults[fromAddress].AvailablePlayerCount = received.AvailablePlayerCount;
                if (broadcastResults[fromAddress].JoinedPlayerCount != received.JoinedPlayerCount)
                    broadcastResults[fromAddress].JoinedPlayerCount = received.JoinedPlayerCount;
                // Marks that this host is still broadcasting.
                hosts[fromAddress].isSignalGetting = true;
            }
        }

        public void RemoveFromHostList(string fromAddress)
        {
            if (broadcastResults.ContainsKey(fromAddress))
            {
                broadcastResults.Remove(fromAddress);
                var host = hosts[fromAddress];
                hosts.Remove(fromAddress);
                // Its slot can take a new host again.
                for (int i = 0; i < searchingArea.childCount; i++)
                {
                    // The slot whose child is the card is freed for a new host.
                    if (searchingArea.GetChild(i) == host.transform.parent)
                        allreadyHaveHost.Remove(i);
                }
                Destroy(host.gameObject);
            }
        }

        public void EnablePlayerList()
        {
            searchingArea.transform.parent.gameObject.SetActive(false);
            UIManager.Instance.lan_PlayerListPanel.EnableInUi();
            DisableInUi();
        }

        /// <summary>
        /// Destroys the first child of each slot and empties the three collections, so the search
        /// starts from nothing.
        /// </summary>
        void ClearHostList()
        {
            for (int i = 0; i < searchingArea.childCount; i++)
            {
                if (searchingArea.GetChild(i).childCount > 0)
                {
                    var child = searchingArea.GetChild(i).GetChild(0);
                    if (child != null)
                        Destroy(child.gameObject);
                }
            }
            broadcastResults.Clear();
            hosts.Clear();
            allreadyHaveHost.Clear();
        }

        public void EnableHostList()
        {
            searchingArea.transform.parent.gameObject.SetActive(true);
        }
    }
}
