/*
 * Drives the main menu's shop, collection and stand-deck screens through clicks, then checks what
 * they show and what SaveManager.Instance keeps. The choices are followed into the game's prefabs:
 * a dealt card's background and the in-game profile. Each test starts from the main menu and reads
 * objects by name through Find.
 */
using System.Collections.Generic;
using System.Linq;
using Com.BriroRex.Titan.Host;
using Com.BriroRex.Titan.Host.Scenes;
using Com.BriroRex.Titan.PlayerScripts;
using Com.BriroRex.Titan.Save;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Com.BriroRex.Titan.Tests.World;

namespace Com.BriroRex.Titan.Tests
{
    /// <summary>Shop, collection, stand deck.</summary>
    public class CollectionTests
    {
        [Fact]
        public void ShopListsOneSectionPerDataFileAndATabScrollsToItsSection()
        {
            StartAtMainMenu();
            Do("click Shop");

            GameObject lSections = Find("Sections");
            // Titles are sorted before comparing, so the order of the shop's sections does not
            // matter, only that there are exactly these three.
            string[] lTitles = Enumerable.Range(0, lSections.transform.childCount)
                .Select(i => lSections.transform.GetChild(i).GetComponentInChildren<Text>().text).OrderBy(t => t).ToArray();
            Assert.Equal(new[] { "Coins", "Gems", "Stands" }, lTitles);

            Do("click StandsTab");
            Game.Run(1.2f);
            // After the tab's scroll has had 1.2 s to run, the scrollbar value must be 1 −
            // 1600/2400 ≈ 0.33, to two decimals.
            Assert.Equal(1f - 1600f / 2400f, Find("Scrollbar").GetComponent<Scrollbar>().value, 2);
            Assert.Equal("500 Credits", Find("SmallCreditsOffer").GetComponentsInChildren<Text>()[0].text);

            // The menu's shop is destroyed when another screen opens; the next menu's tabs reach only its own shop.
            Do("click CollectionButton");
            // Both clicks are given 0.5 s. The logs are taken only afterwards, so the Empty check
            // covers just the second StandsTab click.
            Game.Run(0.5f);
            Do("click NextButton");
            Game.Run(0.5f);
            List<string> lLogs = Logs();
            Do("click StandsTab");
            Game.Run(1.2f);
            Assert.Empty(lLogs);
            Assert.Equal(1f - 1600f / 2400f, Find("Scrollbar").GetComponent<Scrollbar>().value, 2);
        }

        [Fact]
        public void MoneyDisplayShowsFourDigitsAndItsBuyButtonBringsTheShop()
        {
            StartAtMainMenu();
            // The 250 coins are padded to four digits.
            Assert.Equal("0250", Find("CoinsDisplay").GetComponentInChildren<TMPro.TMP_Text>().text);

            Do("click BuyGemsButton");
            Game.Run(0.5f);

            // The screen that opens is ShownScreen's first child.
            Assert.Equal("ShopScreen", Find("ShownScreen").transform.GetChild(0).name);
        }

        [Fact]
        public void ChoosingASkinMovesTheHighlightAndMakesItTheSelectedSkin()
        {
            StartAtMainMenu();
            Do("click CollectionButton");

            // SunSlot3's button cannot be pressed. StarSlot1 starts highlighted; the highlight is
            // the alpha of its Highlight image.
            Assert.False(Find("SunSlot3").GetComponent<Button>().interactable);
            Assert.Equal(1f, Highlight("StarSlot1"));
            Do("click StarSlot2");

            // The selection moves the highlight from StarSlot1 to StarSlot2 and makes the selected
            // star skin StarSkin2.
            Assert.Equal("StarSkin2", SaveManager.Instance.SelectedStarSkin.name);
            Assert.Equal(0f, Highlight("StarSlot1"));
            Assert.Equal(1f, Highlight("StarSlot2"));

            // A Star card dealt afterwards takes StarSkin2 as its background. The (Player) cast
            // picks the Init overload that takes a Player.
            Card lDealt = Object.Instantiate(GameScene.Card.GetComponent<Card>());
            lDealt.Init(new ActionCardInfo { actionCardSign = ActionCardSign.Star, power = 3 }, null, (Player)null);
            Assert.Equal("StarSkin2", lDealt.transform.Find("Background").GetComponent<SpriteRenderer>().sprite.name);
        }

        [Fact]
        public void ChosenAvatarAndFrameShowOnTheInGameProfile()
        {
            StartAtMainMenu();
            Do("click CollectionButton");
            Do("click AvatarsTabButton");
            // Switching to the avatars tab removes CardsContent from the scene.
            Assert.Null(Find("CardsContent"));

            Do("click AvatarSlot3");
            Do("click FrameSlot2");
            Assert.Equal(1f, Highlight("AvatarSlot3"));
            GameObject lProfile = Object.Instantiate(GameScene.Profile);
            Game.Run(Game.FRAME);

            // The profile is instantiated after the choices and given one frame. Its first Image
            // shows the chosen avatar, its second the chosen frame, and its text shows
            // SaveManager.Instance.SelectName.
            Image[] lImages = lProfile.GetComponentsInChildren<Image>();
            Assert.Equal("Avatar3", lImages[0].sprite.name);
            Assert.Equal("Frame2", lImages[1].sprite.name);
            Assert.Equal(SaveManager.Instance.SelectName, lProfile.GetComponentInChildren<TMPro.TMP_Text>().text);
        }

        [Fact]
        public void ChoosingADeckPositionOnAStandPageReplacesThatStandInTheDeck()
        {
            StartAtMainMenu();
            Do("click CollectionButton");
            Do("click StandsTabButton");

            Do("click MoonLight");
            Assert.Equal("Triples a moon card.", Find("Description").GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal("NIVEAU 3", Find("Level").GetComponent<TMPro.TMP_Text>().text);
            Assert.True(Find("EquipButton").GetComponent<Button>().interactable);
            Do("click EquipButton");
            // Position2 writes to index 1 of standsDeck, and the DeckStand2 icon changes to match.
            // Once the stand is in the deck, its equip button can no longer be pressed.
            Do("click Position2");

            Assert.Equal("Moon Light", SaveManager.Instance.standsDeck[1].Name);
            Assert.Equal("MoonLightIcon", Find("DeckStand2").GetComponent<Image>().sprite.name);
            Assert.False(Find("EquipButton").GetComponent<Button>().interactable);
        }

        [Fact]
        public void AStandOfTheDeckCannotBeEquippedAgainAndTappingThePageClosesIt()
        {
            StartAtMainMenu();
            Do("click CollectionButton");
            Do("click StandsTabButton");

            Do("click DeckStand1");
            Assert.Equal("Adds 2 to an attack card.", Find("Description").GetComponent<TMPro.TMP_Text>().text);
            // DeckStand1 is already in the deck, so its page opens with equip disabled. Tapping
            // the page closes it within 0.3 s.
            Assert.False(Find("EquipButton").GetComponent<Button>().interactable);

            Do("click StandPage(Clone)");
            Game.Run(0.3f);
            Assert.Null(Find("StandPage(Clone)"));
        }

        /// <summary>
        /// Reads the alpha of a slot's Highlight image: 1 for the chosen slot, 0 for the others.
        /// </summary>
        private static float Highlight(string pSlot) => Find(pSlot).transform.Find("Highlight").GetComponent<Image>().color.a;
    }
}
