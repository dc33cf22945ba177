/*
 * Drives the player customization panel through the game host's text commands and checks what the
 * character wears, what is bought and what is saved. OpenCustomization starts the game, sets the
 * diamond count and opens the body tab; Tap and Worn are the shared probes each test builds on.
 * The shared static host is replaced on every OpenCustomization call, and Data is read afresh
 * through DataManager, so a second start in the same test sees the reloaded save.
 */
using System;
using System.IO;
using Host;
using torrelio.ui.mazemilitia;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CustomizationTests
    {
        const string Panel = "MainMenuCanvas/PlayerCustomization";

        /// <summary>
        /// Read on every access rather than cached, so after a restart it returns the GameData the
        /// new run loaded, not the one from the earlier run.
        /// </summary>
        static GameData Data { get { return DataManager.Instance.Gamedata; } }

        static GameHost host;

        /// <summary>
        /// The diamond count is written after the 3 second wait and before the customize button is
        /// tapped, so the panel's prices and buy checks see this count rather than whatever the
        /// save held.
        /// </summary>
        static void OpenCustomization(int diamonds, string data = null)
        {
            host = Run.Start(data);
            host.Execute("call SelectLanguageBox/OkButton Button.onClick");
            host.Execute("wait 3");
            Data.Diamond = diamonds;
            host.Execute("call MainMenuCanvas/MainMenuUi/CustomizeButton Button.onClick");
            host.Execute("wait 1.5");
            host.Execute("call " + Panel + "/BodyTab Button.onClick");
        }

        static void Tap(string path)
        {
            // Failing here, when the reply does not start with "called", stops the test at the tap
            // that missed instead of at a later assertion that would hide the cause.
            Assert.StartsWith("called", host.Execute("call " + Panel + "/" + path + " Button.onClick"));
        }

        static bool Worn(int itemId)
        {
            // An item counts as worn when its object under Character is active; preview and
            // equipped items are both shown this way.
            return GameHost.Find("Character/Item" + itemId).activeSelf;
        }

        [Fact]
        public void AnItemBoughtWithDiamondsAndEquippedIsWornAgainAfterARestart()
        {
            // A fresh folder name per run keeps saves from other runs out, and passing the same
            // folder to both OpenCustomization calls makes the second one a restart over this
            // test's own save.
            string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            OpenCustomization(3, data);
            Assert.True(Worn(5));
            Tap("ItemLists/BodyList/Content/Item7");
            Assert.True(Worn(7));
            Assert.False(Worn(5));
            // The price of 3 equals the 3 diamonds given, so buying must leave exactly 0.
            Assert.Equal("3", GameHost.Find(Panel + "/bodyPriceText").GetComponent<UnityEngine.UI.Text>().text);

            Tap("BodyBuyButton");
            Assert.Equal(0, Data.Diamond);
            Tap("BodyEquipButton");
            Assert.True(GameHost.Find(Panel + "/BodyEquipped").activeSelf);
            Assert.True(GameHost.Find(Panel + "/ItemLists/BodyList/Content/Item7/Equipped").activeSelf);
            host.Execute("call MainMenuCanvas/BackButton Button.onClick");
            Assert.True(GameHost.Find("MainMenuCanvas/MainMenuUi").activeSelf);
            Assert.True(Worn(7));

            // Starting with 0 diamonds and the same folder, the equipped item 7 must come back
            // from the save alone, and the stored "dia" key and unlocked list must agree with it.
            OpenCustomization(0, data);
            Assert.True(Worn(7));
            Assert.False(Worn(5));
            Assert.Equal(0, DataManager.Instance.LoadData<int>("dia"));
            Assert.True(Data.UnlockedPlayerItems.Find(i => i.itemId == 7).isEquipped);
            Assert.False(Data.UnlockedPlayerItems.Find(i => i.itemId == 5).isEquipped);
        }

        [Fact]
        public void TooFewDiamondsOpenTheNotEnoughDiamondPopupAndClosingUndoesThePreview()
        {
            OpenCustomization(4);
            // With 4 diamonds, item 9 opening the popup shows its price is above 4; the count and
            // the unlocked list stay as they were.
            Tap("ItemLists/BodyList/Content/Item9");
            Tap("BodyBuyButton");
            Assert.True(GameHost.Find("MainMenuCanvas/NotEnoughDiamondPopup").activeSelf);
            Assert.Equal(4, Data.Diamond);
            Assert.DoesNotContain(Data.UnlockedPlayerItems, i => i.itemId == 9);

            // Closing the popup must also drop the preview, putting back item 5.
            host.Execute("call MainMenuCanvas/BackButton Button.onClick");
            Assert.True(Worn(5));
            Assert.False(Worn(9));
        }

        [Fact]
        public void ATexturePreviewsOnEveryWornPartAndIsKeptOnceBoughtAndEquipped()
        {
            OpenCustomization(3);
            // Previewing texture 2 changes the body, its inner mesh and the head at once, each to
            // its own "_2" material.
            Tap("TextureList/Textures/Content/Texture2");
            Assert.Equal("3", GameHost.Find(Panel + "/texturePriceText").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("body_2", GameHost.Find("Character/Item5").GetComponent<SkinnedMeshRenderer>().sharedMaterial.name);
            Assert.Equal("asset_2", GameHost.Find("Character/Item5/Inner").GetComponent<SkinnedMeshRenderer>().sharedMaterial.name);
            Assert.Equal("head_2", GameHost.Find("Character/Item15").GetComponent<SkinnedMeshRenderer>().sharedMaterial.name);

            Tap("TextureBuyButton");
            Tap("TextureEquipButton");
            Assert.Equal(0, Data.Diamond);
            // The equipped texture is saved as a byte under "eqtex", and after leaving the panel
            // it shows on the pants part too.
            Assert.Equal(2, DataManager.Instance.LoadData<byte>("eqtex"));
            host.Execute("call MainMenuCanvas/BackButton Button.onClick");
            Assert.Equal("pant_2", GameHost.Find("Character/Item25").GetComponent<SkinnedMeshRenderer>().sharedMaterial.name);
        }
    }
}
