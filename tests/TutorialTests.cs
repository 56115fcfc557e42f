/*
 * Plays the first-time tutorial scene as a player would, checking dialogs, money and card
 * placement along the way. Learner and Opponent are the FTUEPlayer components on the Player and
 * Opponent objects, and ShownAll lists the active children of Dialogs. The local Run wraps
 * Game.Run so each frame also asserts that at most one dialog is active. Read waits for a named
 * dialog and checks its text is typed out gradually, optionally tries its task at once, then waits
 * for the dialog to go. ToTheSecondRound chains these through the first round, so several tests
 * can start from the second round's placing hint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.BriroRex.Titan.FTUE;
using Com.BriroRex.Titan.Host;
using Com.BriroRex.Titan.PlayerScripts;
using Com.BriroRex.Titan.Save;
using TMPro;
using UnityEngine;
using Xunit;
using static Com.BriroRex.Titan.Tests.World;
using static Com.BriroRex.Titan.Tests.Match;

namespace Com.BriroRex.Titan.Tests
{
    /// <summary>The tutorial, followed as a first-time player follows it.</summary>
    public class TutorialTests
    {
        private static FTUEPlayer Learner => Find("Player").GetComponent<FTUEPlayer>();
        private static FTUEPlayer Opponent => Find("Opponent").GetComponent<FTUEPlayer>();
        private static Card[] Cards(FTUEPlayer pPlayer) => pPlayer.GetComponentsInChildren<Card>();
        /// <summary>
        /// Find gives null while there is no Dialogs object, and that case yields an empty array.
        /// </summary>
        private static GameObject[] ShownAll => Find("Dialogs")?.transform.Cast<Transform>().Select(t => t.gameObject).Where(d => d.activeSelf).ToArray() ?? new GameObject[0];
        private static GameObject Shown => ShownAll.FirstOrDefault();

        /// <summary>Runs frames as Game.Run does, checking on each that at most one dialog is on screen.</summary>
        private static bool Run(float pSeconds, Func<bool> pUntil = null) => Game.Run(pSeconds, () =>
        {
            // Checked on every frame; without pUntil the run lasts the full time.
            Assert.True(ShownAll.Length <= 1, string.Join(", ", ShownAll.Select(d => d.name)) + " are on screen at once");
            return pUntil != null && pUntil();
        });

        /// <summary>Waits for the dialog pName, checks it types its text, tries its task at once as a quick player
        /// would (it is possible only once the hint closes), and lets it time out.</summary>
        private static void Read(string pName, Action pTryAtOnce = null)
        {
            Assert.True(Run(60f, () => Shown?.name == pName), "no dialog " + pName);
            TMP_Text lText = Shown.GetComponentInChildren<TMP_Text>();
            Run(0.4f);
            // After 0.4 s only part of the text may be visible, so text that appears all at once
            // fails.
            Assert.InRange(lText.maxVisibleCharacters, 0, lText.text.Length - 1);
            Assert.True(Run(3f, () => lText.maxVisibleCharacters >= lText.text.Length), "the text was not typed");
            // The early attempts use Commands.Execute rather than Do, so a refused command does
            // not fail the test.
            pTryAtOnce?.Invoke();
            Assert.True(Run(10f, () => Shown == null || Shown.name != pName), pName + " did not time out");
        }

        /// <summary>Follows the tutorial from its first dialog to the second round's placing hint.</summary>
        private static void ToTheSecondRound()
        {
            Read("Welcome");
            // A drag made while DragHint is shown still leaves a single card in hand, with a card
            // preview open.
            Read("DragHint", () => Drag(At(Cards(Learner)[0]), At(Learner.slots[0])));
            Assert.Single(Cards(Learner));
            Assert.NotNull(Find("CardPreview(Clone)"));
            Run(1f);
            Card lAttack = Cards(Learner)[0];
            // The gain is the power of the card placed after the hint; the test expects 6.
            Drag(At(lAttack), At(Learner.slots[0]));
            int lGain = lAttack.cardInfo.power;
            Assert.Equal(4 + 2, lGain);

            Read("RerollHint", () => Commands.Execute("click RerollButton"));
            // 10 + 6 = 16 coins, shown as "16" on the coins display.
            Assert.Equal(10 + lGain, Learner.Money);
            Assert.Equal("16", Find("PlayerCoins").GetComponentInChildren<TMP_Text>().text);
            GameObject lHint = Find("Hand(Clone)");
            Assert.NotNull(lHint);
            // Rerolling takes the money from 16 to 15, and the stand reroll takes it to 14. A
            // destroyed hint object compares false.
            Do("click RerollButton");
            Run(1f);
            Assert.False(lHint, "the reroll hint is still shown");
            Assert.Equal(15, Learner.Money);

            Read("StandHint", () => Commands.Execute("click RerollStand(Clone)"));
            Do("click RerollStand(Clone)");
            Run(1f);
            Assert.Equal(14, Learner.Money);

            Read("ReadyHint", () => Commands.Execute("click ReadyButton(Clone)"));
            Do("click ReadyButton(Clone)");
            Read("RoundHint");
            Read("PlaceHint");
        }

        [Fact]
        public void FollowingTheDialogsRunsTheTutorialToTheMainMenuWhichTheNextStartOpens()
        {
            string lData = World.Start();
            List<string> lLogs = Logs();
            Game.Run(2.5f);
            Assert.Equal("FTUE", Game.SceneName);

            ToTheSecondRound();
            // The second round's ground holds 6 children.
            Assert.Equal(6, Find("Ground").transform.childCount);
            Run(1f);
            Assert.Equal(2, Cards(Opponent).Length);
            Card[] lHand = Cards(Learner);
            // A card placed, then lifted off its slot onto another, keeps its place in the hand.
            Drag(At(lHand[1]), At(Learner.slots[1]));
            Drag(At(lHand[1]), At(Learner.slots[2]));
            // The card lifted from slot 1 onto slot 2 is still recorded at hand index 1, with its
            // type and used set to true.
            Assert.Equal((lHand[1].cardInfo.actionCardType, true), (Learner.cardsInHandInfo[1].actionCardType, Learner.cardsInHandInfo[1].used));
            Drag(At(lHand[0]), At(Learner.slots[0]));
            Run(1f);
            Assert.Equal(2, Opponent.slots.Count(s => s.cardOnSlot != null));

            Read("EndHint");
            Assert.True(Run(5f, () => Game.SceneName == "MainMenu"), "the main menu did not load");
            Game.Run(1f);
            Assert.NotNull(Find("MainMenu(Clone)"));
            // Only log lines from after Logs was called are checked.
            Assert.DoesNotContain(lLogs, l => l.StartsWith("Exception: "));
            Game.Quit();

            // Restarting on the same data folder reads the save written by the tutorial, so the
            // program goes straight to MainMenu.
            World.Start(lData);
            Game.Run(2.5f);
            Assert.Equal("MainMenu", Game.SceneName);
        }

        [Fact]
        public void TheSkipButtonEndsTheTutorialTheSameWay()
        {
            string lData = World.Start();
            Game.Run(2.5f);
            Read("Welcome");

            Do("click SkipButton");
            Assert.True(Game.Run(5f, () => Game.SceneName == "MainMenu"), "the main menu did not load");
            // Skipping marks the tutorial passed in the save data, just as finishing it does.
            Assert.True(SaveManager.Instance.saveData.passedTuto);
        }

        [Fact]
        public void ATaskDoneWhileAPartsSecondDialogIsShownClosesItAndTheNextPartStartsAtItsFirst()
        {
            World.Start();
            Game.Run(2.5f);
            Read("Welcome");
            Assert.Equal("DragHint", Shown.name);

            // DragHint is the second dialog of its part. Starting the next part while it is shown
            // closes it, and that part opens on its first dialog, RerollHint.
            FTUELevelManager.StartNextDialogPart();
            Run(0.1f);
            Assert.Equal("RerollHint", Shown.name);
        }

        [Fact]
        public void OnALevelOfTwoCellsASideEachCardMeetsTheCardAtTheSamePlaceOnTheOtherSide()
        {
            World.Start();
            Game.Run(2.5f);
            // Before the round is built, the second entry of the private _terrainDispositions list
            // is replaced, giving the layout the test name describes.
            Build.Get<List<Vector2>>(Find("FTUELevelManager").GetComponent<FTUELevelManager>(), "_terrainDispositions")[1] = new Vector2(1, 2);
            ToTheSecondRound();
            Run(1f);
            Card[] lHand = Cards(Learner);
            Drag(At(lHand[0]), At(Learner.slots[0]));
            Drag(At(lHand[1]), At(Learner.slots[1]));
            Run(1f);
            // The opponent's counter: its defense faces the attack, its attack the defense.
            Card lCounter = Cards(Opponent).Single(c => c.cardInfo.actionCardType == ActionCardType.Defense);
            int lMoney = Opponent.Money;

            Assert.True(Run(30f, () => Shown?.name == "EndHint"), "the fight did not end");
            // When the fight ends, the opponent's money has risen by exactly the counter card's
            // power.
            Assert.Equal(lMoney + lCounter.cardInfo.power, Opponent.Money);
        }
    }
}
