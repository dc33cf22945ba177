/*
 * Decides which of the player's body items stay on the model and which are destroyed, textures the
 * kept ones, then merges their skinned meshes. Awake moves the serialized bodyItems list into the
 * items dictionary, keyed by item id. After that, one of two paths feeds a list of equipped items
 * into ChangeAccordingToItemsSelection: Initialize reads saved game data for the local player or
 * an AI, and ReceiveEquippedItems parses the string sent over the network for a remote player. The
 * selection is applied once per component, so the first list that arrives sets the look. The local
 * player also sends its equipped-items string through the Mediator so other clients can rebuild
 * it.
 */
using System;
using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using MovementEffects;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Player Configurations, Items
    /// </summary>
    public class PlayerConfig : MonoBehaviour, IPlayerConfigParticipant
    {
        /// <summary>
        /// Player manager.
        /// </summary>
        public PlayerManager player;

        public PlayerItemsEffectManager itemsEffectManager;

        /// <summary>
        /// Mesh combiner
        /// </summary>
        public SkinnedMeshCombiner meshcombiner;

        /// <summary>
        /// Body items tht could be switched dynamically
        /// </summary>
        public Dictionary<byte, PlayerItem> items = new Dictionary<byte, PlayerItem>();

        /// <summary>
        /// Filled in the Inspector. Awake copies each entry into items under its id and then
        /// empties this list, so it is empty at runtime. Two entries with the same id make
        /// Dictionary.Add throw.
        /// </summary>
        public List<PlayerItem> bodyItems = new List<PlayerItem>();

        /// <summary>
        /// true if player is an AI
        /// </summary>
        [SerializeField]
        private bool _isAi = false;

        /// <summary>
        /// Latch for ChangeAccordingToItemsSelection: once it is set, every later item list is
        /// ignored for this component's lifetime.
        /// </summary>
        private bool _setOnce = false;


        /// <summary>
        /// Texture number appended to each item's texturePrefix. With 0, item textures are left
        /// unchanged.
        /// </summary>
        public byte currentlyEquippedTexture = 1;

        /// <summary>
        /// Equipped-items string cached by Initialize or InitializeAgain, so it can be resent
        /// without reading game data again.
        /// </summary>
        private string _currentItems = string.Empty;

        public PlayerConfigMediator Mediator { get;  set; }

        public bool IsAI
        {
            get { return _isAi; }
            set { _isAi = value; }
        }

        /// <summary>
        /// Returns if player is local or Remote
        /// </summary>
        /// <returns></returns>
        public bool IsLocalPlayer()
        {
            return Mediator.IsLocalPlayer();
        }

        /// <summary>
        /// Initialize accessories
        /// </summary>
        public void Initialize()
        {
            // Only the local player and AI build their look from local game data. Remote players
            // wait for ReceiveEquippedItems.
            if (IsLocalPlayer() || IsAI)
            {
                currentlyEquippedTexture = torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.EquippedTexture;
                List<PlayerItemData> playerItems  = torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.UnlockedPlayerItems;
                ChangeAccordingToItemsSelection(playerItems);
                _currentItems = torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.GetEquipedPlayerItemsString();
                // AI players are configured locally, but their items are not broadcast.
                if (IsLocalPlayer())
                {
                    SendEquippedItems(_currentItems);
                }
            }
        }

        public void ReceivePlayerAvatarId(byte playerId) {
        }

        public void SendPlayerAvatarId(byte playerId) {
            Mediator.SendPlayerAvatarId(playerId);
        }

        public void SendEquippedItems(string pItems) {
            Mediator.SendEquippedItems(pItems);
        }

        /// <summary>
        /// Expects "id,id,...:texture". For example, "4,9,:2" gives items 4 and 9 equipped with
        /// texture 2, and the empty id left by the trailing comma is skipped. A string without ':'
        /// makes the index 1 lookup throw. A part that is not a number from 0 to 255 makes
        /// byte.Parse throw.
        /// </summary>
        public void ReceiveEquippedItems(string pItems) {
            if (!string.IsNullOrEmpty(pItems)) {
                List<PlayerItemData> items = new List<PlayerItemData>();
                string[] textureAndItems = pItems.Split(':');
                string[] itemIds = textureAndItems[0].Split(',');
                for (int i = 0; i < itemIds.Length; i++) {
                    if (!string.IsNullOrEmpty(itemIds[i])) {
                        PlayerItemData data = new PlayerItemData() {itemId = byte.Parse(itemIds[i]), isEquipped = true};
                        items.Add(data);
                    }
                }

                currentlyEquippedTexture = byte.Parse(textureAndItems[1]);
                // An empty id list still updates the texture number but applies no selection,
                // which leaves _setOnce open for a later string.
                if(items.Count > 0)
                    ChangeAccordingToItemsSelection(items);
            }
        }


        /// <summary>
        /// Resends the equipped items for the local player, reading them from game data if
        /// Initialize never cached them.
        /// </summary>
        public void InitializeAgain()
        {
            if (IsLocalPlayer())
            {
                if (string.IsNullOrEmpty(_currentItems))
                {
                    _currentItems = DataManager.Instance.Gamedata.GetEquipedPlayerItemsString();
                }
                SendEquippedItems(_currentItems);
            }
        }

        #region Utilityf


        private void ChangeAccordingToItemsSelection(List<PlayerItemData> playerItems)
        {
            if (!_setOnce)
            {
                _setOnce = true;
                SetAccessories(playerItems);
                if (IsLocalPlayer())
                {
                    // Item effect functions are configured only for the local player, not for AI.
                    itemsEffectManager.ConfigureItemsFunctions();
                }
                // The mesh combine is scheduled through InvokeAction with a 0.5 second argument,
                // after SetAccessories has activated or destroyed the item objects it works on.
                this.InvokeAction(() =>
                {
                    meshcombiner.Combine(SkinnedMeshCombined);
                }, 0.5f);
            }
        }

        /// <summary>
        /// Callback from the combiner. The merged renderer is rooted at the first bone collider, so
        /// at least one must exist. It is also added to the highlighter's meshes.
        /// </summary>
        private void SkinnedMeshCombined(SkinnedMeshRenderer skinnedMesh)
        {
            skinnedMesh.rootBone = player.playerBoneColliderManager.boneColliders[0].transform;
            skinnedMesh.updateWhenOffscreen = false;
            skinnedMesh.skinnedMotionVectors = false;
            player.playerHighlighter.skinnedMeshes.Add(skinnedMesh);
        }

        private void SetAccessories(List<PlayerItemData> playerItems)
        {
            if (playerItems != null)
            {
                
                // Loops over a copy of the keys, because unselected items are removed from the
                // dictionary inside the loop.
                List<byte> itemIds = new List<byte>(items.Keys);
                PlayerItemData perItem = new PlayerItemData();
                int idx = -1;
                for (int i = 0; i < itemIds.Count; i++)
                {
                    perItem.itemId = itemIds[i];
                    // IndexOf compares against a probe that carries only itemId, so a match
                    // depends on PlayerItemData equality. An id that is not in the list, or is not
                    // marked equipped, takes the removal branch.
                    idx = playerItems.IndexOf(perItem);
                    if (idx != -1 && playerItems[idx].isEquipped)
                    {
                        PlayerItem playerItem = items[itemIds[i]];
                        playerItem.item.gameObject.SetActive(true);
                        //Load the texture.
                        if (currentlyEquippedTexture != 0
                            && !string.IsNullOrEmpty(playerItem.texturePrefix))
                        {
                            // For example, prefix "vest_" with texture 3 gives "vest_3". The
                            // material is loaded only when the current shared material has a
                            // different name.
                            string currentTextureName = playerItem.texturePrefix + currentlyEquippedTexture;
                            if (playerItem.item.sharedMaterial.name != currentTextureName)
                            {
                                playerItem.item.sharedMaterial =
                                    PlayerTextureManager.Instance.LoadMaterialAtPath(currentTextureName);
                            }
                            // Body-category items also retexture the SkinnedMeshRenderer on their
                            // first child, which must exist, with the "asset_" material of the
                            // same number.
                            if (PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf((byte) playerItem.itemId).category == ItemCategory.body)
                            {
                                SkinnedMeshRenderer body = playerItem.item.transform.GetChild(0).GetComponent<SkinnedMeshRenderer>();
                                body.sharedMaterial = PlayerTextureManager.Instance.LoadMaterialAtPath("asset_" + currentlyEquippedTexture);
                            }
                        }
                    }
                    else
                    {
                        // Items that are not selected leave the dictionary and their objects are
                        // destroyed, so afterwards items holds only the equipped set.
                        PlayerItem playerItem = items[itemIds[i]];
                        items.Remove(itemIds[i]);
                        Destroy(playerItem.item.gameObject);
                    }
                }
            }

        }

        #endregion
        private void Awake()
        {
            PlayerConfigMediator.CreateInstance(this);
            // Runs before Initialize or ReceiveEquippedItems can use the dictionary, so every
            // serialized item is present when a selection arrives.
            for (int i = 0; i < bodyItems.Count; i++) {
                items.Add((byte) bodyItems[i].itemId, bodyItems[i]);
            }
            bodyItems.Clear();
            itemsEffectManager = new PlayerItemsEffectManager(this);
        }
    }
}
