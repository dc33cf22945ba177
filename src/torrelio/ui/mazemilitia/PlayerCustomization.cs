/*
 * Runs a character-customization screen where the player previews head, body and pant items and a
 * shared texture on a 3D body, then buys them with diamonds or equips them. Clicking a tile calls
 * OnClickedItem or OnClickedTextureItem. These swap the visible body part and its material, update
 * the selected* fields, then refresh the buy/equip/equipped controls and the tile highlights. The
 * selected* fields and the *Value prices derived from them are the shared state: the button
 * managers compute the prices that the buy handlers later charge, and the equip handlers write the
 * selection back into DataManager's game data and save it locally and to the server. An info panel
 * lists an item's localized functions, and the _headInfo/_bodyInfo/_pantInfo flags track which
 * category's details are open. OnEnable reloads the selections from the equipped data, so each
 * visit starts from what the player owns and wears.
 */
using System;
using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;


namespace torrelio.ui.mazemilitia
{
    public partial class PlayerCustomization : MonoBehaviour
    {
        public PlayerBodyReference playerBodyReference;
        public GameObject halfTouchPad;
        public GameObject fullTouchPad;
        public ScrollRect headScrollView;
        public ScrollRect bodyScrollView;
        public ScrollRect pantScrollView;
        public ScrollRect textureScrollView;
        public CanvasGroup informationCanvasGroup;
        public Button headViewButton;
        public Button bodyViewButton;
        public Button pantViewButton;
        public Button headInfoBtn;
        public Button bodyInfoBtn;
        public Button pantInfoBtn;
        public Button textureInfoBtn;
        public Button headBuyBtn;
        public Button bodyBuyBtn;
        public Button pantBuyBtn;
        public Button textureBuyBtn;
        public Button headEquipBtn;
        public Button bodyEquipBtn;
        public Button pantEquipBtn;
        public Button textureEquipBtn;
        public Image headEquipedImg;
        public Image bodyEquipedImg;
        public Image pantEquipedImg;
        public Image textureEquipedImg;
        public GameObject informationPanel;
        public Image headPlus;
        public Image headMinus;
        public Image bodyPlus;
        public Image bodyMinus;
        public Image pantPlus;
        public Image pantMinus;
        public Text headPriceText;
        public Text bodyPriceText;
        public Text pantPriceText;
        public Text texturePriceText;
        public Button fullScreenButton;
        public Image fullScreenIcon;
        public Image smallScreenIcon;
        public Image selectedTexture;
        public Image equipTexture;

        /// <summary>
        /// Fallback item IDs per category, kept when ResetAllValues finds no equipped item of that
        /// category. They are used directly as indexes into playerBodyReference.playerBodyParts, so
        /// each must be a valid index there.
        /// </summary>
        private int selectedBodyItem = 5;
        private int selectedHeadItem = 15;
        private int selectedPantItem = 25;
        /// <summary>
        /// Texture IDs are 1-based. OnClickedTextureItem reads the price and the tile at textureID
        /// - 1, while material file names append the ID itself.
        /// </summary>
        private int selectedTextureID = 1;

        /// <summary>
        /// Texture prices indexed by texture ID minus one; for texture 3 the price is
        /// texturesValueStore[2].
        /// </summary>
        public int[] texturesValueStore;

        /// <summary>
        /// Prices of the currently selected unowned items, charged by the buy handlers. They are
        /// written by the matching button manager, or by OnClickedTextureItem for textures, and
        /// keep their last value while the selection is owned.
        /// </summary>
        private int headValue;
        private int bodyValue;
        private int pantValue;
        private int textureValue;
        /// <summary>
        /// True while that category's details are open in the info panel. InformationRefresh sets
        /// each flag to the negation of its argument, and each call here passes false for at most
        /// one category, so at most one flag ends up true.
        /// </summary>
        private bool _headInfo = false;
        private bool _bodyInfo = false;
        private bool _pantInfo = false;

        /// <summary>
        /// Starts in the windowed layout with every info button hidden.
        /// </summary>
        void OnEnable()
        {
            fullScreenIcon.gameObject.SetActive(true);
            smallScreenIcon.gameObject.SetActive(false);
            headInfoBtn.gameObject.SetActive(false);
            bodyInfoBtn.gameObject.SetActive(false);
            pantInfoBtn.gameObject.SetActive(false);
            textureInfoBtn.gameObject.SetActive(false);
            // ResetAllValues must run before anything reads the selected* fields, so the
            // selections match the saved equipped items. The head tab is then opened as the
            // default view, and SetUIOnEnable highlights the equipped tiles.
            ResetAllValues();
            OnHeadButtonClick();
            SetUIOnEnable();
        }

        void OnDisable()
        {
            // Closing the screen hides both touch pads and clears the info panel, so the next
            // OnEnable starts without fullscreen controls or stale item details.
            playerBodyReference.GiveEquippedItems();
            fullTouchPad.SetActive(false);
            halfTouchPad.SetActive(false);
            InformationClear();
        }

        /// <summary>
        /// Registers a back-button action that hides this screen and returns to the main menu.
        /// </summary>
        public void EnableInUi()
        {
            MainMenuManager.Instance.useFaderForBackButton = false;
            MainMenuManager.Instance.mainMenuHeading.OnPlayerCustomizationTimeButtons();
            gameObject.SetActive(true);

            MainMenuManager.Instance.SetBackButtonPressEvent(() =>
            {
                DisableInUi();
                MainMenuManager.Instance.EnableInUi();
                // FullScreenButtonClicked can leave the body and texture panels hidden, so the
                // back action shows them again before the dashboard camera switch.
                bodyScrollView.transform.parent.gameObject.SetActive(true);
                textureScrollView.transform.parent.gameObject.SetActive(true);
                MainMenuManager.Instance.uiCameraController.SwitchedToDashboard();
            }, false);
        }

        public void DisableInUi()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Toggles between the layout with item panels and a fullscreen one, using the visibility
        /// of the body panel's parent as the current state. Example: with the panels shown, isSmall
        /// is true, so the full touch pad turns on, the half pad turns off, both panels hide, and
        /// the small-screen icon replaces the fullscreen one. A call made with the panels hidden
        /// reverses every flag.
        /// </summary>
        public void FullScreenButtonClicked()
        {
            fullScreenButton.gameObject.SetActive(false);
            var isSmall = bodyScrollView.transform.parent.gameObject.activeSelf;
            halfTouchPad.SetActive(!isSmall);
            fullTouchPad.SetActive(isSmall);
            bodyScrollView.transform.parent.gameObject.SetActive(!isSmall);
            textureScrollView.transform.parent.gameObject.SetActive(!isSmall);
            fullScreenIcon.gameObject.SetActive(!isSmall);
            smallScreenIcon.gameObject.SetActive(isSmall);
            // The camera controller receives the panels' new visibility, which is false when
            // entering fullscreen.
            MainMenuManager.Instance.uiCameraController.CustomizationUiEnabled(!isSmall);
        }

        /// <summary>
        /// Each tab handler shows exactly one of the three item scroll views, tints its own tab
        /// button with selectedItemColor and resets the other two to white.
        /// </summary>
        public void OnHeadButtonClick()
        {
            headScrollView.gameObject.SetActive(true);
            bodyScrollView.gameObject.SetActive(false);
            pantScrollView.gameObject.SetActive(false);
            headViewButton.image.color = selectedItemColor;
            bodyViewButton.image.color = Color.white;
            pantViewButton.image.color = Color.white;
        }

        public void OnBodyButtonClick()
        {
            headScrollView.gameObject.SetActive(false);
            bodyScrollView.gameObject.SetActive(true);
            pantScrollView.gameObject.SetActive(false);
            headViewButton.image.color = Color.white;
            bodyViewButton.image.color = selectedItemColor;
            pantViewButton.image.color = Color.white;
        }

        public void OnPantButtonClick()
        {
            headScrollView.gameObject.SetActive(false);
            bodyScrollView.gameObject.SetActive(false);
            pantScrollView.gameObject.SetActive(true);
            headViewButton.image.color = Color.white;
            bodyViewButton.image.color = Color.white;
            pantViewButton.image.color = selectedItemColor;
        }

        /// <summary>
        /// A true argument shows that category's plus icon and marks its details closed; false
        /// shows the minus icon and marks them open. Example: (false, true, true) leaves only head
        /// open, setting _headInfo true and the other two flags false.
        /// </summary>
        public void InformationRefresh(bool head, bool body, bool pant)
        {
            headMinus.gameObject.SetActive(!head);
            headPlus.gameObject.SetActive(head);
            bodyMinus.gameObject.SetActive(!body);
            bodyPlus.gameObject.SetActive(body);
            pantMinus.gameObject.SetActive(!pant);
            pantPlus.gameObject.SetActive(pant);
            _headInfo = !head;
            _bodyInfo = !body;
            _pantInfo = !pant;
        }

        /// <summary>
        /// Toggles the head details. When closed, it opens them for selectedHeadItem. When open, it
        /// clears the panel and restores the head plus icon without touching the other two flags.
        /// </summary>
        public void OnHeadInformationButtonClick()
        {
            if (!_headInfo)
            {
                _headInfo = true;
                HeadInformationChange();
            }
            else
            {
                _headInfo = false;
                InformationClear();
                headMinus.gameObject.SetActive(false);
                headPlus.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The panel is activated and the icons are refreshed immediately. The text is filled only
        /// after the 0.2 second fade-out completes, followed by a 0.5 second fade-in.
        /// </summary>
        void HeadInformationChange()
        {
            Utility.FadeOutUiGroup(informationCanvasGroup, 0.2f, null, () =>
            {
                // selectedHeadItem is read when the callback runs, so a selection made during the
                // fade-out is the one shown. If the item has no functions, InformationUISet closes
                // the panel and marks all three categories closed, undoing the refresh made before
                // the fade.
                InformationUISet((byte) selectedHeadItem);
                Utility.FadeInUiGroup(informationCanvasGroup, 0.5f);
            });
            informationPanel.SetActive(true);
            InformationRefresh(false, true, true);
        }

        /// <summary>
        /// Same toggle as the head version, applied to the body category and selectedBodyItem.
        /// </summary>
        public void OnBodyInformationButtonClick()
        {
            if (!_bodyInfo)
            {
                _bodyInfo = true;
                BodyInformationChnage();
            }
            else
            {
                _bodyInfo = false;
                InformationClear();
                bodyMinus.gameObject.SetActive(false);
                bodyPlus.gameObject.SetActive(true);
            }
        }

        void BodyInformationChnage()
        {
            Utility.FadeOutUiGroup(informationCanvasGroup, 0.2f, null, () =>
            {
                InformationUISet((byte) selectedBodyItem);
                Utility.FadeInUiGroup(informationCanvasGroup, 0.5f);
            });
            informationPanel.SetActive(true);
            InformationRefresh(true, false, true);
        }

        /// <summary>
        /// Same toggle as the head version, applied to the pant category and selectedPantItem.
        /// </summary>
        public void OnPantInformationButtonClick()
        {
            if (!_pantInfo)
            {
                _pantInfo = true;
                PantInformationChange();
            }
            else
            {
                _pantInfo = false;
                InformationClear();
                pantMinus.gameObject.SetActive(false);
                pantPlus.gameObject.SetActive(true);
            } 
        }

        void PantInformationChange()
        {
            Utility.FadeOutUiGroup(informationCanvasGroup, 0.2f, null, () =>
            {
                InformationUISet((byte) selectedPantItem);
                Utility.FadeInUiGroup(informationCanvasGroup, 0.5f);
            });
            informationPanel.SetActive(true);
            InformationRefresh(true, true, false);
        }
        
        /// <summary>
        /// Charges headValue, the price HeadButtonManager stored for the current selection, so that
        /// manager must have run for this selection first. Example: with 120 diamonds and a price
        /// of 50, the balance becomes 70 and the item is added unlocked but not equipped. With 40
        /// diamonds nothing changes and the not-enough popup opens.
        /// </summary>
        public void OnHeadBuyButtonClicked()
        {
            if (DataManager.Instance.Gamedata.Diamond >= headValue)
            {
                DataManager.Instance.Gamedata.Diamond -= headValue;
                DataManager.Instance.Gamedata.UnlockedPlayerItems.Add(new PlayerItemData
                    { itemId = (byte) selectedHeadItem, isEquipped = false });
                DataManager.Instance.OnSaveGameDataEvent();
                // Every head tile rechecks its state so the newly owned item's tile updates.
                // HeadButtonManager then switches the controls from buy to equip, because the item
                // is now in UnlockedPlayerItems.
                for (int i = 0; i < headScrollView.content.childCount; i++)
                {
                    headScrollView.content.GetChild(i).GetComponent<ItemManager>().CheckItemConditions();
                }
                HeadButtonManager();
                // The local save happened above; the server save and Cognito sync run only after
                // the UI reflects the purchase.
                DataManager.Instance.Gamedata.SavePlayerItemsToServer();
                AWSManager.Instance.SynchronizeCognitoData(null, true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughDiamondPopup.OpenNotEnoughDiamondPopup();
            }
        }

        /// <summary>
        /// Same purchase flow as the head version, charging the bodyValue set by BodyButtonManager.
        /// </summary>
        public void OnBodyBuyButtonClicked()
        {
            if (DataManager.Instance.Gamedata.Diamond >= bodyValue)
            {
                DataManager.Instance.Gamedata.Diamond -= bodyValue;
                DataManager.Instance.Gamedata.UnlockedPlayerItems.Add(new PlayerItemData
                    { itemId = (byte) selectedBodyItem, isEquipped = false });
                DataManager.Instance.OnSaveGameDataEvent();
                for (int i = 0; i < bodyScrollView.content.childCount; i++)
                {
                    bodyScrollView.content.GetChild(i).GetComponent<ItemManager>().CheckItemConditions();
                }
                BodyButtonManager();
                DataManager.Instance.Gamedata.SavePlayerItemsToServer();
                AWSManager.Instance.SynchronizeCognitoData(null, true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughDiamondPopup.OpenNotEnoughDiamondPopup();
            }
        }

        /// <summary>
        /// Same purchase flow as the head version, charging the pantValue set by PantButtonManager.
        /// </summary>
        public void OnPantBuyButtonClicked()
        {
            if (DataManager.Instance.Gamedata.Diamond >= pantValue)
            {
                DataManager.Instance.Gamedata.Diamond -= pantValue;
                DataManager.Instance.Gamedata.UnlockedPlayerItems.Add(new PlayerItemData
                    { itemId = (byte) selectedPantItem, isEquipped = false });
                DataManager.Instance.OnSaveGameDataEvent();
                for (int i = 0; i < pantScrollView.content.childCount; i++)
                {
                    pantScrollView.content.GetChild(i).GetComponent<ItemManager>().CheckItemConditions();
                }
                PantButtonManager();
                DataManager.Instance.Gamedata.SavePlayerItemsToServer();
                AWSManager.Instance.SynchronizeCognitoData(null, true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughDiamondPopup.OpenNotEnoughDiamondPopup();
            }
        }

        /// <summary>
        /// Texture purchases add the byte ID to UnlockedTextures instead of adding an item entry.
        /// The charged textureValue is set by OnClickedTextureItem, not by TextureButtonManager.
        /// </summary>
        public void OnTextureBuyButtonClicked()
        {
            if (DataManager.Instance.Gamedata.Diamond >= textureValue)
            {
                DataManager.Instance.Gamedata.Diamond -= textureValue;
                DataManager.Instance.Gamedata.UnlockedTextures.Add((byte) selectedTextureID);
                DataManager.Instance.OnSaveGameDataEvent();
                for (int i = 0; i < textureScrollView.content.childCount; i++)
                {
                    textureScrollView.content.GetChild(i).GetComponent<ItemManager>().CheckTextureConditions();
                }
                TextureButtonManager();
                DataManager.Instance.Gamedata.SavePlayerItemsToServer();
                AWSManager.Instance.SynchronizeCognitoData(null, true);
            }
            else
            {
                MainMenuManager.Instance.notEnoughDiamondPopup.OpenNotEnoughDiamondPopup();
            }
        }

        /// <summary>
        /// Clears isEquipped on every unlocked body item before marking the selection, so this
        /// leaves at most one body item equipped. If the selection is not unlocked, IndexOf returns
        /// -1 and the category ends with nothing equipped.
        /// </summary>
        public void OnBodyEquipButtonClicked()
        {
            for (int i = 0; i < DataManager.Instance.Gamedata.UnlockedPlayerItems.Count; i++)
            {
                int id = DataManager.Instance.Gamedata.UnlockedPlayerItems[i].itemId;
                if (PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf((byte) id).category ==
                    ItemCategory.body)
                {
                    DataManager.Instance.Gamedata.UnlockedPlayerItems[i].isEquipped = false;
                }
            }

            // The probe carries only the item id. List.IndexOf compares entries using
            // PlayerItemData.Equals, so the owned entry is found only as far as that Equals
            // matches on the id.
            PlayerItemData itemData = new PlayerItemData
                { itemId = (byte) selectedBodyItem };
            int index = DataManager.Instance.Gamedata.UnlockedPlayerItems.IndexOf(itemData);
            if (index != -1)
            {
                DataManager.Instance.Gamedata.UnlockedPlayerItems[index].isEquipped = true;
            }

            // The button refresh must follow the flag changes because it reads isEquipped. The
            // tile recheck then updates each tile's own equipped state.
            DataManager.Instance.Gamedata.SavePlayerItemData();
            BodyButtonManager();
            DataManager.Instance.Gamedata.SavePlayerItemsToServer();
            for (int i = 0; i < bodyScrollView.content.childCount; i++)
            {
                bodyScrollView.content.GetChild(i).GetComponent<ItemManager>().CheckItemConditions();
            }
        }

        /// <summary>
        /// Same equip flow as the body version, restricted to head-category items.
        /// </summary>
        public void OnHeadEquipButtonClicked()
        {
            for (int i = 0; i < DataManager.Instance.Gamedata.UnlockedPlayerItems.Count; i++)
            {
                int id = DataManager.Instance.Gamedata.UnlockedPlayerItems[i].itemId;
                if (PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf((byte) id).category ==
                    ItemCategory.head)
                {
                    DataManager.Instance.Gamedata.UnlockedPlayerItems[i].isEquipped = false;
                }
            }

            PlayerItemData itemData = new PlayerItemData
                { itemId = (byte) selectedHeadItem };
            int index = DataManager.Instance.Gamedata.UnlockedPlayerItems.IndexOf(itemData);
            if (index != -1)
            {
                DataManager.Instance.Gamedata.UnlockedPlayerItems[index].isEquipped = true;
            }

            DataManager.Instance.Gamedata.SavePlayerItemData();
            HeadButtonManager();
            DataManager.Instance.Gamedata.SavePlayerItemsToServer();
            for (int i = 0; i < headScrollView.content.childCount; i++)
            {
                headScrollView.content.GetChild(i).GetComponent<ItemManager>().CheckItemConditions();
            }
        }

        /// <summary>
        /// Same equip flow as the body version, restricted to pant-category items.
        /// </summary>
        public void OnPantEquipButtonClicked()
        {
            for (int i = 0; i < DataManager.Instance.Gamedata.UnlockedPlayerItems.Count; i++)
            {
                int id = DataManager.Instance.Gamedata.UnlockedPlayerItems[i].itemId;
                if (PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf((byte) id).category ==
                    ItemCategory.pant)
                {
                    DataManager.Instance.Gamedata.UnlockedPlayerItems[i].isEquipped = false;
                }
            }

            PlayerItemData itemData = new PlayerItemData
                { itemId = (byte) selectedPantItem };
            int index = DataManager.Instance.Gamedata.UnlockedPlayerItems.IndexOf(itemData);
            if (index != -1)
            {
                DataManager.Instance.Gamedata.UnlockedPlayerItems[index].isEquipped = true;
            }

            DataManager.Instance.Gamedata.SavePlayerItemData();
            PantButtonManager();
            DataManager.Instance.Gamedata.SavePlayerItemsToServer();
            for (int i = 0; i < pantScrollView.content.childCount; i++)
            {
                pantScrollView.content.GetChild(i).GetComponent<ItemManager>().CheckItemConditions();
            }
        }

        /// <summary>
        /// A texture's equipped state is the single EquippedTexture byte, so there is no per-item
        /// flag to clear; the previous texture stops being equipped when the byte is overwritten.
        /// </summary>
        public void OnTextureEquipButtonClicked()
        {
            DataManager.Instance.Gamedata.EquippedTexture = (byte) selectedTextureID;
            TextureButtonManager();
            for (int i = 0; i < textureScrollView.content.childCount; i++)
            {
                textureScrollView.content.GetChild(i).GetComponent<ItemManager>().CheckTextureConditions();
            }
            DataManager.Instance.Gamedata.SavePlayerItemData();
            DataManager.Instance.Gamedata.SavePlayerItemsToServer();
        }

        /// <summary>
        /// Looks up the clicked item's category. Only when the item differs from that category's
        /// current selection does it hide the old part, show the new one and retexture it. Clicking
        /// the already-selected item does nothing.
        /// </summary>
        public void OnClickedItem(int itemID)
        {
            switch (PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf((byte) itemID).category)
            {
                case ItemCategory.body:
                    if (selectedBodyItem != itemID)
                    {
                        // The old part's material is removed while selectedBodyItem still points
                        // at it. The body part also has a child renderer with its own "asset_"
                        // material, and only this branch removes and reapplies that one.
                        RemoveTexture(selectedBodyItem);
                        bodyInfoBtn.gameObject.SetActive(true);
                        RemoveTexture(playerBodyReference.playerBodyParts[selectedBodyItem].item.transform.GetChild(0)
                            .GetComponent<SkinnedMeshRenderer>());
                        playerBodyReference.playerBodyParts[itemID].item
                            .gameObject.SetActive(true);
                        playerBodyReference.playerBodyParts[selectedBodyItem].item.gameObject.SetActive(
                            false);
                        // Must be assigned before the second ChangebodyPartTexture call, which
                        // finds the child renderer through selectedBodyItem.
                        selectedBodyItem = itemID;
                        ChangebodyPartTexture(itemID);
                        ChangebodyPartTexture(playerBodyReference.playerBodyParts[selectedBodyItem].item.transform
                                .GetChild(0)
                                .GetComponent<SkinnedMeshRenderer>(),
                            "asset_");                        
                        BodyButtonManager();
                        bodyUISet(itemID);
                        // Either branch leaves the panel showing the new item. Open body details
                        // are refilled; otherwise the toggle sees _bodyInfo false and opens them.
                        if (_bodyInfo)
                            BodyInformationChnage();
                        else
                            OnBodyInformationButtonClick();
                    }
                    break;
                case ItemCategory.head:
                    if (selectedHeadItem != itemID)
                    {
                        RemoveTexture(selectedHeadItem);
                        headInfoBtn.gameObject.SetActive(true);
                        playerBodyReference.playerBodyParts[itemID].item
                            .gameObject.SetActive(true);
                        playerBodyReference.playerBodyParts[selectedHeadItem].item.gameObject.SetActive(
                            false);
                        selectedHeadItem = itemID;
                        ChangebodyPartTexture(itemID);
                        HeadButtonManager();
                        headUISet(itemID);
                        // Same rule as the body branch: the head details end up open for the new
                        // selection.
                        if (_headInfo)
                            HeadInformationChange();
                        else
                            OnHeadInformationButtonClick();
                    }
                    break;
                case ItemCategory.pant:
                    if (selectedPantItem != itemID)
                    {
                        RemoveTexture(selectedPantItem);
                        pantInfoBtn.gameObject.SetActive(true);
                        playerBodyReference.playerBodyParts[itemID].item
                            .gameObject.SetActive(true);
                        playerBodyReference.playerBodyParts[selectedPantItem].item.gameObject.SetActive(
                            false);
                        selectedPantItem = itemID;
                        ChangebodyPartTexture(itemID);
                        PantButtonManager();
                        pantUISet(itemID);
                        // Same rule as the body branch: the pant details end up open for the new
                        // selection.
                        if (_pantInfo)
                            PantInformationChange();
                        else
                            OnPantInformationButtonClick();
                    }
                    break;
            }
        }

        /// <summary>
        /// Clicking the current texture does nothing.
        /// </summary>
        public void OnClickedTextureItem(int textureID)
        {
            if (selectedTextureID != textureID)
            {
                // Example: texture ID 3 reads its price from texturesValueStore[2] and later takes
                // the info button sprite from the third tile.
                textureValue = texturesValueStore[textureID - 1];
                texturePriceText.text = string.Empty + textureValue;
                // Materials are removed before selectedTextureID changes and reapplied after it,
                // because ChangeAllTextures builds each file name from the new ID.
                RemoveAllTextures();
                textureInfoBtn.gameObject.SetActive(true);
                selectedTextureID = textureID;
                ChangeAllTextures();
                TextureButtonManager();
                textureUISet(textureID);
                textureInfoBtn.image.sprite = textureScrollView.content.transform.GetChild(textureID - 1)
                    .GetComponent<Image>().sprite;
            }
        }

        /// <summary>
        /// Copies the ID of each equipped unlocked item into the selection for its category. If
        /// several items in one category are equipped, the last one in the list wins; a category
        /// with none keeps its previous selection.
        /// </summary>
        public void ResetAllValues()
        {
            for (int i = 0; i < DataManager.Instance.Gamedata.UnlockedPlayerItems.Count; i++)
            {
                if (DataManager.Instance.Gamedata.UnlockedPlayerItems[i].isEquipped)
                {
                    var playerItem =
                        PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf(DataManager.Instance.Gamedata
                            .UnlockedPlayerItems[i].itemId);
                    switch (playerItem.category)
                    {
                        case ItemCategory.body:
                            selectedBodyItem = DataManager.Instance.Gamedata.UnlockedPlayerItems[i].itemId;
                            break;
                        case ItemCategory.head:
                            selectedHeadItem = DataManager.Instance.Gamedata.UnlockedPlayerItems[i].itemId;
                            break;
                        case ItemCategory.pant:
                            selectedPantItem = DataManager.Instance.Gamedata.UnlockedPlayerItems[i].itemId;
                            break;
                    }
                }
            }

            // The texture selection comes from EquippedTexture, which may name a texture even if
            // no item is equipped.
            selectedTextureID = DataManager.Instance.Gamedata.EquippedTexture;
        }

        /// <summary>
        /// Refreshes the buy/equip/equipped controls for all four categories.
        /// </summary>
        public void ButtonManager()
        {
            BodyButtonManager();
            HeadButtonManager();
            PantButtonManager();
            TextureButtonManager();
        }

        /// <summary>
        /// Hides all three controls, then shows exactly one. The equipped mark appears if the
        /// selection is owned and equipped, the equip button if it is owned but not equipped, and
        /// the buy button with its price otherwise. Example: an unowned item priced 80 sets
        /// bodyValue to 80 and the price text to "80".
        /// </summary>
        public void BodyButtonManager()
        {
            PlayerItemData itemData = new PlayerItemData
                { itemId = (byte) selectedBodyItem };

            bodyBuyBtn.gameObject.SetActive(false);
            bodyEquipBtn.gameObject.SetActive(false);
            bodyEquipedImg.gameObject.SetActive(false);

            int index = DataManager.Instance.Gamedata.UnlockedPlayerItems.IndexOf(itemData);
            if (index != -1)
            {
                if (DataManager.Instance.Gamedata.UnlockedPlayerItems[index]
                    .isEquipped)
                    bodyEquipedImg.gameObject.SetActive(true);
                else
                    bodyEquipBtn.gameObject.SetActive(true);
            }
            else
            {
                bodyBuyBtn.gameObject.SetActive(true);
                // bodyValue is what OnBodyBuyButtonClicked charges.
                bodyValue = PlayerCustomizableItemsHolder.Instance
                    .GetCustomizableItemDataOf(itemData.itemId).price;
                bodyPriceText.text = string.Empty + bodyValue;
            }
        }

        /// <summary>
        /// Same three-way choice as BodyButtonManager. The headValue set here is what
        /// OnHeadBuyButtonClicked charges.
        /// </summary>
        public void HeadButtonManager()
        {
            PlayerItemData itemData = new PlayerItemData
                { itemId = (byte) selectedHeadItem };

            headBuyBtn.gameObject.SetActive(false);
            headEquipBtn.gameObject.SetActive(false);
            headEquipedImg.gameObject.SetActive(false);

            int index = DataManager.Instance.Gamedata.UnlockedPlayerItems.IndexOf(itemData);
            if (index != -1)
            {
                if (DataManager.Instance.Gamedata.UnlockedPlayerItems[index]
                    .isEquipped)
                    headEquipedImg.gameObject.SetActive(true);
                else
                    headEquipBtn.gameObject.SetActive(true);
            }
            else
            {
                headBuyBtn.gameObject.SetActive(true);
                headValue = PlayerCustomizableItemsHolder.Instance
                    .GetCustomizableItemDataOf(itemData.itemId).price;
                headPriceText.text = string.Empty + headValue;
            }
        }

        /// <summary>
        /// Same three-way choice as BodyButtonManager. The pantValue set here is what
        /// OnPantBuyButtonClicked charges.
        /// </summary>
        public void PantButtonManager()
        {
            PlayerItemData itemData = new PlayerItemData
                { itemId = (byte) selectedPantItem };

            pantBuyBtn.gameObject.SetActive(false);
            pantEquipBtn.gameObject.SetActive(false);
            pantEquipedImg.gameObject.SetActive(false);

            int index = DataManager.Instance.Gamedata.UnlockedPlayerItems.IndexOf(itemData);
            if (index != -1)
            {
                if (DataManager.Instance.Gamedata.UnlockedPlayerItems[index]
                    .isEquipped)
                    pantEquipedImg.gameObject.SetActive(true);
                else
                    pantEquipBtn.gameObject.SetActive(true);
            }
            else
            {
                pantBuyBtn.gameObject.SetActive(true);
                pantValue = PlayerCustomizableItemsHolder.Instance
                    .GetCustomizableItemDataOf(itemData.itemId).price;
                pantPriceText.text = string.Empty + pantValue;
            }
        }

        /// <summary>
        /// Ownership comes from UnlockedTextures, and the equipped state from comparing the
        /// selection with EquippedTexture. Unlike the item managers, this sets no price;
        /// OnClickedTextureItem does that.
        /// </summary>
        public void TextureButtonManager()
        {
            textureBuyBtn.gameObject.SetActive(false);
            textureEquipBtn.gameObject.SetActive(false);
            textureEquipedImg.gameObject.SetActive(false);
            if (DataManager.Instance.Gamedata.UnlockedTextures.Contains((byte) selectedTextureID))
            {
                if (DataManager.Instance.Gamedata.EquippedTexture == (byte) selectedTextureID)
                    textureEquipedImg.gameObject.SetActive(true);
                else
                    textureEquipBtn.gameObject.SetActive(true);
            }
            else
            {
                textureBuyBtn.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Strips the materials from the current body part, its child renderer, and the head and
        /// pant parts. This is the same set of parts that ChangeAllTextures fills.
        /// </summary>
        public void RemoveAllTextures()
        {
            RemoveTexture(selectedBodyItem);
            RemoveTexture(
                playerBodyReference.playerBodyParts[selectedBodyItem].item.transform.GetChild(0)
                    .GetComponent<SkinnedMeshRenderer>());
            RemoveTexture(selectedHeadItem);
            RemoveTexture(selectedPantItem);
        }

        /// <summary>
        /// The material name is read before the shared material is cleared, because afterwards
        /// there is no material to name. PlayerTextureManager is given that name.
        /// </summary>
        public void RemoveTexture(SkinnedMeshRenderer item)
        {
            PlayerTextureManager.Instance.RemoveMaterial(item.material.name);
            item.sharedMaterial = null;
        }
        
        /// <summary>
        /// The item ID is used directly as an index into playerBodyParts.
        /// </summary>
        public void RemoveTexture(int selectedItem)
        {
            RemoveTexture(playerBodyReference.playerBodyParts[selectedItem].item);
        }
        
        /// <summary>
        /// Each part supplies its own texturePrefix for the file name.
        /// </summary>
        public void ChangebodyPartTexture(int selectedItem)
        {
            ChangebodyPartTexture(playerBodyReference.playerBodyParts[selectedItem].item,
                playerBodyReference.playerBodyParts[selectedItem].texturePrefix);
        }

        /// <summary>
        /// The file name is the prefix followed by the current selectedTextureID, so the texture
        /// selection must be updated before this runs. Example: prefix "asset_" with texture 3
        /// loads "asset_3".
        /// </summary>
        public void ChangebodyPartTexture(SkinnedMeshRenderer skin,string texturePrefix)
        {
            string fileName = texturePrefix + selectedTextureID;                       
            skin.sharedMaterial =
                PlayerTextureManager.Instance.LoadMaterialAtPath(fileName);
        }
        
        /// <summary>
        /// Applies the current texture to the selected body part, its child renderer, and the head
        /// and pant parts, all using the same selectedTextureID.
        /// </summary>
        public void ChangeAllTextures()
        {
            ChangebodyPartTexture(selectedBodyItem);
            ChangebodyPartTexture(
                playerBodyReference.playerBodyParts[selectedBodyItem].item.transform.GetChild(0)
                    .GetComponent<SkinnedMeshRenderer>(),"asset_");
            ChangebodyPartTexture(selectedHeadItem);
            ChangebodyPartTexture(selectedPantItem);
        }

        /// <summary>
        /// Highlights tiles from the saved equipped data rather than from the selected* fields. A
        /// category with no equipped item gets no highlight pass.
        /// </summary>
        public void SetUIOnEnable()
        {
            for (int i = 0; i < DataManager.Instance.Gamedata.UnlockedPlayerItems.Count; i++)
            {
                if (DataManager.Instance.Gamedata.UnlockedPlayerItems[i].isEquipped)
                {
                    byte itemId = DataManager.Instance.Gamedata.UnlockedPlayerItems[i].itemId;
                    PlayerCustomizableItem item =
                        PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf(itemId);

                    switch (item.category)
                    {
                        case ItemCategory.body:
                            bodyUISet(itemId);
                            break;
                        case ItemCategory.head:
                            headUISet(itemId);
                            break;
                        case ItemCategory.pant:
                            pantUISet(itemId);
                            break;
                    }
                }
            }

            textureUISet(DataManager.Instance.Gamedata.EquippedTexture);
        }

        /// <summary>
        /// Each tile rechecks its own state, and a tile shows its selection marker only when its
        /// itemID matches, so the marker on every other tile is cleared.
        /// </summary>
        public void bodyUISet(int itemID)
        {
            for (int i = 0; i < bodyScrollView.content.childCount; i++)
            {
                bodyScrollView.content.GetChild(i).GetComponent<ItemManager>().CheckItemConditions();
                if (bodyScrollView.content.GetChild(i).GetComponent<ItemManager>().itemID == itemID)
                {
                    bodyScrollView.content.GetChild(i).GetComponent<ItemManager>().selectedItem.gameObject
                        .SetActive(true);
                }
                else
                {
                    bodyScrollView.content.GetChild(i).GetComponent<ItemManager>().selectedItem.gameObject
                        .SetActive(false);
                }
            }
        }

        /// <summary>
        /// Same highlight pass as bodyUISet, over the head tiles.
        /// </summary>
        public void headUISet(int itemID)
        {
            for (int i = 0; i < headScrollView.content.childCount; i++)
            {
                headScrollView.content.GetChild(i).GetComponent<ItemManager>().CheckItemConditions();
                if (headScrollView.content.GetChild(i).GetComponent<ItemManager>().itemID == itemID)
                {
                    headScrollView.content.GetChild(i).GetComponent<ItemManager>().selectedItem.gameObject.SetActive(
                        true);
                }
                else
                {
                    headScrollView.content.GetChild(i).GetComponent<ItemManager>().selectedItem.gameObject.SetActive(
                        false);
                }
            }
        }

        /// <summary>
        /// Same highlight pass as bodyUISet, over the pant tiles.
        /// </summary>
        public void pantUISet(int itemID)
        {
            for (int i = 0; i < pantScrollView.content.childCount; i++)
            {
                pantScrollView.content.GetChild(i).GetComponent<ItemManager>().CheckItemConditions();
                if (pantScrollView.content.GetChild(i).GetComponent<ItemManager>().itemID == itemID)
                {
                    pantScrollView.content.GetChild(i).GetComponent<ItemManager>().selectedItem.gameObject.SetActive(
                        true);
                }
                else
                {
                    pantScrollView.content.GetChild(i).GetComponent<ItemManager>().selectedItem.gameObject.SetActive(
                        false);
                }
            }
        }

        /// <summary>
        /// Texture tiles use CheckTextureConditions, and their itemID holds the texture ID compared
        /// here.
        /// </summary>
        public void textureUISet(int textureID)
        {
            for (int i = 0; i < textureScrollView.content.childCount; i++)
            {
                textureScrollView.content.GetChild(i).GetComponent<ItemManager>().CheckTextureConditions();
                if (textureScrollView.content.GetChild(i).GetComponent<ItemManager>().itemID == textureID)
                {
                    textureScrollView.content.GetChild(i).GetComponent<ItemManager>().selectedItem.gameObject
                        .SetActive(true);
                }
                else
                {
                    textureScrollView.content.GetChild(i).GetComponent<ItemManager>().selectedItem.gameObject
                        .SetActive(false);
                }
            }
        }

        /// <summary>
        /// Expects every child of the info group to carry a Text. It empties and hides each line,
        /// then hides the whole panel.
        /// </summary>
        private void InformationClear()
        {
            for (int i = 0; i < informationCanvasGroup.transform.childCount; i++)
            {
                Text line = informationCanvasGroup.transform.GetChild(i).GetComponent<Text>();
                line.text = string.Empty;
                line.gameObject.SetActive(false);
            }

            informationPanel.SetActive(false);
        }

        /// <summary>
        /// Clears every line, then writes one line per item function in order. The info group
        /// therefore needs at least as many Text children as the item has functions.
        /// </summary>
        public void InformationUISet(byte itemID)
        {
            List<Text> informationText = new List<Text>();
            for (int i = 0; i < informationCanvasGroup.transform.childCount; i++)
            {
                Text line = informationCanvasGroup.transform.GetChild(i).GetComponent<Text>();
                line.text = string.Empty;
                informationText.Add(line);
                line.gameObject.SetActive(false);
            }

            PlayerCustomizableItem cItem = PlayerCustomizableItemsHolder.Instance.GetCustomizableItemDataOf(itemID);

            // An item with no functions closes the panel and marks all three categories closed.
            if (cItem.functions == null || cItem.functions.Count <= 0)
            {
                InformationClear();
                InformationRefresh(true, true, true);
                return;
            }

            for (int i = 0; i < cItem.functions.Count; i++)
            {
                string infoPlusText;
                string description;
                switch (cItem.functions[i].functions)
                {
                    // The two kill-based functions show only the translated description. Every
                    // other function is prefixed with its value; for example, a value of 10 gives
                    // "10 " followed by the description.
                    case ItemFunctions.damageMinusAfterKill:
                    case ItemFunctions.headDamMinusAfterKill:
                        description = LocalizationManager.GetTranslation(cItem.functions[i].description);
                        infoPlusText = description;
                        break;
                    default:
                        description = LocalizationManager.GetTranslation(cItem.functions[i].description);
                        infoPlusText = cItem.functions[i].value + " " + description;
                        break;
                }

                // Line i shows function i, and any lines after the last function stay hidden from
                // the reset above.
                informationText[i].text = infoPlusText;
                informationText[i].gameObject.SetActive(true);
            }
        }
    }
}
