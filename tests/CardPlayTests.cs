/*
 * Exercises card play inside a match that this process hosts and a second program joins: stand
 * bonuses shown on a dragged card, cards placed on slots, fights between facing slots, and the
 * reroll prices. The helpers act on the scene directly. They set stands with SetStandView, deal
 * cards by writing to Slot.cardOnSlot, and run CardInteraction.ResolveFight as a coroutine. This
 * lets a test fix exact powers and stands where a real round would pick them at random. Money
 * changes are read against the start value of 10 that the assertions rely on.
 */
using System.Linq;
using Com.BriroRex.Titan.Host;
using Com.BriroRex.Titan.Host.Scenes;
using Com.BriroRex.Titan.LevelManager;
using Com.BriroRex.Titan.PlayerScripts;
using TMPro;
using UnityEngine;
using Xunit;
using static Com.BriroRex.Titan.Tests.World;
using static Com.BriroRex.Titan.Tests.Match;

namespace Com.BriroRex.Titan.Tests
{
    /// <summary>Cards and stands, fights, rerolls, in a match hosted here.</summary>
    public class CardPlayTests
    {
        #region Helpers

        /// <summary>
        /// Power, Text and SpriteOf read what the card or slot shows, from child objects found by
        /// name. A missing child throws a NullReferenceException instead of returning nothing.
        /// </summary>
        private static string Power(Card pCard) => pCard.transform.Find("Power").GetComponent<TMP_Text>().text;
        private static string Text(Component pOwner, string pChild) => pOwner.transform.Find(pChild).GetComponent<TMP_Text>().text;
        private static Sprite SpriteOf(Component pOwner, string pChild) => pOwner.transform.Find(pChild).GetComponent<SpriteRenderer>().sprite;
        /// <summary>
        /// Takes the first card of that type in my hand and throws if there is none. The tests rely
        /// on the starting hand holding one Attack and one Defense.
        /// </summary>
        private static Card Of(ActionCardType pType) => Hand(Me).First(c => c.cardInfo.actionCardType == pType);

        /// <summary>Puts a stand on one of my slots, as a roll would, and lets it show.</summary>
        private static Slot Stand(int pSlot, BonusType pType, BonusOperator pOperator, int pBonus, ActionCardType pTarget = ActionCardType.None, ActionCardSign pSign = ActionCardSign.None)
        {
            // SetStandView replaces whatever stand the roll put on the slot. Running 1 s
            // afterwards gives its sprite and bonus text time to appear before anything is dragged
            // onto it.
            Slot lSlot = Me.slots[pSlot];
            lSlot.SetStandView(new StandInfo { bonusType = pType, bonusOperator = pOperator, bonus = pBonus, targetType = pTarget, targetSign = pSign, description = pType + " stand" });
            Game.Run(1f);
            return lSlot;
        }

        private static void ClearMyStands()
        {
            // A stand of BonusType.None adding 0 on each of my slots keeps rolled stands from
            // changing the money and powers that later asserts compare.
            for (int i = 0; i < Me.slots.Count; i++) Stand(i, BonusType.None, BonusOperator.Addition, 0);
        }

        /// <summary>A card of pOwner's, with the given type and power, on the slot.</summary>
        private static Card Deal(Player pOwner, Slot pSlot, ActionCardType pType, int pPower)
        {
            // The card is parented under its owner, so Hand(pOwner) will include it. It is placed
            // on the slot without any drag, and the slot is told directly that it holds the card.
            // The last Init argument is true only for cards that are not mine.
            Card lCard = Object.Instantiate(GameScene.Card.GetComponent<Card>(), pOwner.transform);
            lCard.Init(new ActionCardInfo { actionCardType = pType, actionCardSign = ActionCardSign.Star, power = pPower, playerId = pOwner.playerCloneID }, pOwner.coinForceField, pOwner, pOwner != Me);
            lCard.transform.position = pSlot.CardSlotPosition;
            pSlot.cardOnSlot = lCard;
            return lCard;
        }

        /// <summary>Resolves line pLine's fight as the action phase does; returns my and the opponent's gains.</summary>
        private static (int pMine, int pTheirs) Fight(int pLine)
        {
            // Both totals are read before the fight, so the returned pair is what each side gained
            // from it. The coroutine needs a MonoBehaviour to run on, and the level manager serves
            // for that. Five seconds of game time is given for it to finish with the 2f it is
            // passed.
            int lMine = Me.Money, lTheirs = Opponent.Money;
            Object.FindObjectOfType<NetLevelManager>().StartCoroutine(CardInteraction.ResolveFight(Me.slots[pLine], Opponent.slots[pLine], 2f));
            Game.Run(5f);
            return (Me.Money - lMine, Opponent.Money - lTheirs);
        }

        #endregion

        #region Cards and stands

        [Fact]
        public void GamblingDealsAHandAndStandsAndADraggedCardPreviewsItsStandThenIsPlaced()
        {
            using SecondProgram lClient = AtFirstGambling();
            // The sequence comparison also checks the order: the Attack card comes first among my
            // hand's children and the Defense card second.
            Assert.Equal(new[] { ActionCardType.Attack, ActionCardType.Defense }, Hand(Me).Select(c => c.cardInfo.actionCardType));
            Slot lRolled = Me.slots.First(s => SpriteOf(s, "Stand") != null);
            // The pattern accepts a bonus shown as "+2", "x3" or a bare number such as "5", with
            // nothing else around it.
            Assert.Matches(@"^[+x]?\d+$", Text(lRolled, "Bonus"));

            // Pressing and releasing on the same point is a tap, and it opens the stand's
            // description; tapping that description closes it within 0.3 s.
            Drag(At(lRolled), At(lRolled));
            Assert.Equal(lRolled.standInfo.description, Find("StandDescription(Clone)").GetComponentInChildren<TMP_Text>().text);
            Do("click StandDescription(Clone)");
            Game.Run(0.3f);
            Assert.Null(Find("StandDescription(Clone)"));

            UntilReflexion();
            Slot lSlot = Stand(0, BonusType.Standard, BonusOperator.Addition, 2, ActionCardType.Attack);
            Card lAttack = Of(ActionCardType.Attack);
            int lPower = lAttack.cardInfo.power;
            Vector2 lHandPlace = At(lAttack);

            // While the card is still held over the slot, the +2 stand already shows on it: a
            // power of 4 reads "6". The ready button is in its "Out" state during the hold.
            Drag(lHandPlace, At(lSlot), true);
            Assert.Equal((lPower + 2).ToString(), Power(lAttack));
            Assert.Equal("Out", Find("ReadyButton").GetComponent<Animator>().currentStateName);
            // Moving the held card away from the slot takes the bonus off the shown power.
            // Releasing over empty space sends the card back to within one unit of where it sat in
            // the hand.
            Drag(At(lSlot), new Vector2(540, 1500), true);
            Assert.Equal(lPower.ToString(), Power(lAttack));
            Release(new Vector2(540, 1500));
            Game.Run(0.5f);
            Assert.True((lHandPlace - At(lAttack)).magnitude < 1f, "the card did not go back to the hand");

            // A full drag places the card. It ends up on the slot, is recorded as cardOnSlot, and
            // keeps the +2. Once both cards are placed, the ready button is back "In".
            Drag(lHandPlace, At(lSlot));
            Game.Run(0.5f);
            Assert.Same(lAttack, lSlot.cardOnSlot);
            Assert.True((At(lSlot) - At(lAttack)).magnitude < 1f, "the card is not on the slot");
            Assert.Equal((lPower + 2).ToString(), Power(lAttack));
            Drag(At(Of(ActionCardType.Defense)), At(Me.slots[1]));
            Assert.Equal("In", Find("ReadyButton").GetComponent<Animator>().currentStateName);
        }

        [Fact]
        public void MultiplyingAndSwappingStandsChangeTheCardOverThem()
        {
            using SecondProgram lClient = AtFirstGambling();
            UntilReflexion();
            Card lAttack = Of(ActionCardType.Attack);
            int lPower = lAttack.cardInfo.power;
            // The multiplying stand targets no type but the attack card's own sign, so it applies
            // to that card. Held over it, a power of 4 reads "12".
            Slot lMultiply = Stand(0, BonusType.Standard, BonusOperator.Multiplication, 3, ActionCardType.None, lAttack.cardInfo.actionCardSign);
            Slot lSwap = Stand(1, BonusType.Swap, BonusOperator.Multiplication, 1);

            Drag(At(lAttack), At(lMultiply), true);
            Assert.Equal((lPower * 3).ToString(), Power(lAttack));
            // Moving on to the swap stand removes the ×3 and turns the card into a defense. The
            // change is made in cardInfo itself as well as in the Type sprite, and it stays once
            // the card is released there.
            Drag(At(lMultiply), At(lSwap), true);
            Assert.Equal(lPower.ToString(), Power(lAttack));
            Assert.Equal(ActionCardType.Defense, lAttack.cardInfo.actionCardType);
            Assert.Equal("Defense", SpriteOf(lAttack, "Type").name);
            Release(At(lSwap));
            Game.Run(0.5f);
            Assert.Same(lAttack, lSwap.cardOnSlot);
        }

        [Fact]
        public void AGlobalBonusStandReachesEveryCard()
        {
            using SecondProgram lClient = AtFirstGambling();
            UntilReflexion();
            Card lAttack = Of(ActionCardType.Attack), lDefense = Of(ActionCardType.Defense);
            int lAttackPower = lAttack.cardInfo.power, lDefensePower = lDefense.cardInfo.power;
            // A global bonus is checked on both cards: placing only the attack on it raises the
            // attack and the defense by 1 each.
            Slot lGlobal = Stand(2, BonusType.GlobalBonus, BonusOperator.Addition, 1);

            Drag(At(lAttack), At(lGlobal));
            Game.Run(0.5f);

            Assert.Equal((lAttackPower + 1).ToString(), Power(lAttack));
            Assert.Equal((lDefensePower + 1).ToString(), Power(lDefense));
        }

        [Fact]
        public void AGoldStandGivesMoneyAndAVoidStandLeftEmptyGivesItsBonusToEveryCard()
        {
            using SecondProgram lClient = AtFirstGambling();
            UntilReflexion();
            // With every other stand cleared, the gold stand's +3 is the only money change: 10
            // becomes 13. The first CoinHUD under the HUD, the one checked here, shows the same
            // 13.
            ClearMyStands();
            Card lAttack = Of(ActionCardType.Attack), lDefense = Of(ActionCardType.Defense);
            int lDefensePower = lDefense.cardInfo.power;
            Slot lGold = Stand(0, BonusType.Gold, BonusOperator.Addition, 3);
            Stand(1, BonusType.Void, BonusOperator.Addition, 2);

            Drag(At(lAttack), At(lGold));
            Game.Run(2f);
            Assert.Equal(13, Me.Money);
            Assert.Equal("13", Find("HUD").GetComponentsInChildren<UI.CoinHUD>()[0].GetComponentInChildren<TMP_Text>().text);

            bool lEnded = false;
            // Game.Run returns whether its condition came true within 300 s. The handler is
            // attached to a static event and stays attached after the test.
            NetLevelManager.OnReflexionPhaseEnd += () => lEnded = true;
            Assert.True(Game.Run(300f, () => lEnded));
            Game.Run(0.2f);
            // The void stand on slot 1 was left empty through the end of reflexion, so its +2
            // reaches the defense still held in the hand.
            Assert.Equal((lDefensePower + 2).ToString(), Power(lDefense));
        }

        [Fact]
        public void ACardStillHeldOverAFreeSlotWhenReflexionEndsIsPlacedAndSentToTheOpponent()
        {
            using SecondProgram lClient = AtFirstGambling();
            UntilReflexion();
            Card lAttack = Of(ActionCardType.Attack);
            // The card is moved over slot 1 and never released. The end of the reflexion phase
            // places it there on its own.
            Drag(At(lAttack), At(Me.slots[1]), true);

            Assert.True(Game.Run(300f, () => Me.slots[1].cardOnSlot == lAttack), "the held card was not placed");
            // cardsOnFieldInfo is indexed like Hand(Me). The entry for the placed card must carry
            // its type, be marked used, and hold slot 1's grid position, since that is the
            // information sent to the opponent.
            ActionCardInfo lSent = Me.cardsOnFieldInfo[System.Array.IndexOf(Hand(Me), lAttack)];
            Assert.Equal((lAttack.cardInfo.actionCardType, true, Me.slots[1].GridPosition), (lSent.actionCardType, lSent.used, lSent.gridPosition));
        }

        #endregion

        #region Fights

        [Fact]
        public void AnAttackOnAnEmptySlotPaysItsOwnerItsPowerTheSameOnBothPrograms()
        {
            using SecondProgram lClient = HostAndJoin("until GamblingScreen 60", "wait 30", "until GamblingScreen 200", "wait 2", "show", "quit");
            Assert.True(Game.Run(300f, () => Find("GamblingScreen") != null));
            UntilReflexion();
            // A gold stand pays and a swap turns the card into a defense, the same on both programs; the
            // other stands only change the power, read when the action starts. No stand repeats, so one
            // of the three slots is always plain.
            Slot lPlain = Me.slots.First(s => s.standInfo.bonusType != BonusType.Gold && s.standInfo.bonusType != BonusType.Swap);
            Card lAttack = Of(ActionCardType.Attack);
            Drag(At(lAttack), At(lPlain));
            int lPower = 0;
            // The attack's power is taken when the action phase starts, the moment the comment
            // above gives for reading stand changes. The money is then compared against 10 plus
            // that power.
            NetLevelManager.OnActionPhaseStart += () => lPower = lAttack.cardInfo.power;

            Assert.True(Game.Run(300f, () => Find("GamblingScreen") != null), "no second round");
            Game.Run(2f);
            Assert.Equal(10 + lPower, Me.Money);
            Assert.Equal(10, Opponent.Money);
            // The host's HUD lists my counter first and the opponent's second. For a power of 5
            // that is "15" and "10".
            string[] lCounters = Find("HUD").GetComponentsInChildren<UI.CoinHUD>().Select(h => h.GetComponentInChildren<TMP_Text>().text).ToArray();
            Assert.Equal(new[] { (10 + lPower).ToString(), "10" }, lCounters);

            string lOutput = lClient.Output();
            // Only the joining program's last dump of the Game scene is searched. In it, each
            // CoinHUD line is followed by a Money line indented four spaces that holds the number.
            // The counters must match the host's in value and in order.
            string lShow = lOutput.Substring(lOutput.LastIndexOf("scene Game"));
            string[] lTheirCounters = System.Text.RegularExpressions.Regex.Matches(lShow, @"CoinHUD\(Clone\)\n    Money  ""(\d+)""").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(lCounters, lTheirCounters);
        }

        [Fact]
        public void InAttackAgainstAttackTheStrongerCardsOwnerGainsTheDifference()
        {
            using SecondProgram lClient = AtFirstGambling();
            Deal(Me, Me.slots[0], ActionCardType.Attack, 7);
            Deal(Opponent, Opponent.slots[0], ActionCardType.Attack, 3);
            // Attack against attack pays the stronger card's owner the difference: 7 − 3 gives me
            // 4, and 6 − 2 gives the opponent 4.
            Assert.Equal((4, 0), Fight(0));

            Deal(Me, Me.slots[1], ActionCardType.Attack, 2);
            Deal(Opponent, Opponent.slots[1], ActionCardType.Attack, 6);
            Assert.Equal((0, 4), Fight(1));
        }

        [Fact]
        public void InAttackAgainstDefenseTheDefendersOwnerGainsItsPower()
        {
            using SecondProgram lClient = AtFirstGambling();
            Deal(Me, Me.slots[0], ActionCardType.Attack, 7);
            Deal(Opponent, Opponent.slots[0], ActionCardType.Defense, 3);
            // Against a defense, the attacker gets nothing and the defender's owner gains the
            // defense's power: the opponent gets 3, and my defense of 5 pays me 5.
            Assert.Equal((0, 3), Fight(0));

            Deal(Me, Me.slots[1], ActionCardType.Defense, 5);
            Deal(Opponent, Opponent.slots[1], ActionCardType.Attack, 9);
            Assert.Equal((5, 0), Fight(1));
        }

        [Fact]
        public void AnAttackOnAnEmptySlotGainsItsPowerWhicheverSideItIsOn()
        {
            using SecondProgram lClient = AtFirstGambling();
            Deal(Opponent, Opponent.slots[2], ActionCardType.Attack, 6);
            // Slot 2 is empty on my side, so the opponent's attack of 6 pays its owner 6.
            Assert.Equal((0, 6), Fight(2));
        }

        [Fact]
        public void DefensesAgainstDefensesOrEmptySlotsGainNothing()
        {
            using SecondProgram lClient = AtFirstGambling();
            Deal(Me, Me.slots[0], ActionCardType.Defense, 7);
            Deal(Opponent, Opponent.slots[0], ActionCardType.Defense, 3);
            // Defenses gain nothing whether they face a defense or an empty slot.
            Assert.Equal((0, 0), Fight(0));

            Deal(Opponent, Opponent.slots[1], ActionCardType.Defense, 4);
            Assert.Equal((0, 0), Fight(1));
        }

        #endregion

        #region Rerolls

        [Fact]
        public void RerollingACardOrTheStandsTakesThePriceAndRaisesTheNextOne()
        {
            using SecondProgram lClient = AtFirstGambling();
            Card lCard = Hand(Me)[0];
            // Rerolling a card costs its price, 1, leaving 9. The new power is shown at once, and
            // the border sprite matches the new sign. The array index relies on the sign enum's
            // order being Star, Sun, Moon, Cloud. Only the rerolled card's price rises, to 2; the
            // other card still shows 1.
            Assert.Equal("1", Text(lCard.transform.Find("RerollButton"), "Price"));

            Do("click RerollButton");
            Game.Run(1f);
            Assert.Equal(9, Me.Money);
            Assert.Equal(lCard.cardInfo.power.ToString(), Power(lCard));
            Assert.Equal(new[] { "StarBorder", "SunBorder", "MoonBorder", "CloudBorder" }[(int)lCard.cardInfo.actionCardSign], SpriteOf(lCard, "Border").name);
            Assert.Equal("2", Text(lCard.transform.Find("RerollButton"), "Price"));
            Assert.Equal("1", Text(Hand(Me)[1].transform.Find("RerollButton"), "Price"));

            Do("click RerollStand(Clone)");
            // The stand reroll button's collider is off while the reroll runs and back on after 1
            // s. By then the money is 8 and the price is 2.
            Assert.False(Find("RerollStand(Clone)").GetComponent<Collider>().enabled);
            Game.Run(1f);
            Assert.Equal(8, Me.Money);
            Assert.True(Find("RerollStand(Clone)").GetComponent<Collider>().enabled);
            Assert.Equal("2", Text(Find("RerollStand(Clone)").transform, "Price"));
        }

        [Fact]
        public void ShortOfMoneyNothingIsRerolledAndPricesStartAgainAtTheNextGambling()
        {
            using SecondProgram lClient = AtFirstGambling();
            // The assert inside the loop checks that the price rises with every reroll, and that
            // also guarantees the loop stops.
            while (Me.Money >= GamblingManager.standsRerollPrice)
            {
                int lPrice = GamblingManager.standsRerollPrice;
                Do("click RerollStand(Clone)");
                Game.Run(1f);
                Assert.True(GamblingManager.standsRerollPrice > lPrice);
            }
            int lMoney = Me.Money, lStandsPrice = GamblingManager.standsRerollPrice;
            Do("click RerollStand(Clone)");
            Game.Run(1f);
            // With too little money a click changes neither the money nor the price.
            Assert.Equal(lMoney, Me.Money);
            Assert.Equal(lStandsPrice, GamblingManager.standsRerollPrice);

            Do("click ReadyButton");
            UntilReflexion();
            Assert.True(Game.Run(300f, () => Find("GamblingScreen") != null), "no second round");
            Game.Run(1f);
            // By the next round's gambling phase the stand reroll price is back to 1, both in
            // GamblingManager and on the button.
            Assert.Equal(1, GamblingManager.standsRerollPrice);
            Assert.Equal("1", Text(Find("RerollStand(Clone)").transform, "Price"));
        }

        #endregion
    }
}
