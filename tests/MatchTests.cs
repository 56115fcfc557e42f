/*
 * Plays matches between this process as host and a second program that joins and runs a scripted
 * list of commands ("until …", "wait …", "show", "click …", "quit"). Each test checks the host's
 * scene directly, then compares it with the text that the second program wrote from its "show"
 * dumps, read through Output(). HostAndJoin from Match starts both sides, and the host waits with
 * Game.Run conditions for phases and screens to appear.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Com.BriroRex.Titan.Host;
using Com.BriroRex.Titan.LevelManager;
using Com.BriroRex.Titan.PlayerScripts;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Com.BriroRex.Titan.Tests.World;
using static Com.BriroRex.Titan.Tests.Match;

namespace Com.BriroRex.Titan.Tests
{
    /// <summary>Two programs play a match; this process hosts it, a second program joins.</summary>
    public class MatchTests
    {
        [Fact]
        public void TwoProgramsPlaySixRoundsToTheEndScreenAndQuitToTheMenu()
        {
            using SecondProgram lClient = HostAndJoin("until EndScreen 900", "wait 4", "show", "click QuitButton", "wait 1", "show",
                "wait 60", "click PlayButton", "until EndScreen 900", "quit");

            // The ground holds six slots. Round 1 opens with the ready button in, and 2 s later
            // the gauge is between 0.5 and 0.99 while the camera's orthographic size is 13.
            Assert.True(Game.Run(300f, () => Find("GamblingScreen") != null));
            Assert.Equal(6, Find("Ground").transform.childCount);
            Assert.Equal("1", Find("Round").GetComponent<TMP_Text>().text);
            Assert.Equal("In", Find("ReadyButton").GetComponent<Animator>().currentStateName);
            Camera lCamera = Camera.main;
            Game.Run(2f);
            float lGauge = Find("Gauge").GetComponent<Image>().fillAmount;
            Assert.InRange(lGauge, 0.5f, 0.99f);
            Assert.Equal(13f, lCamera.orthographicSize, 1);

            Do("click ReadyButton");
            // Pressing ready empties the gauge at once. The camera later returns to a size of 11.
            Assert.Equal(0f, Find("Gauge").GetComponent<Image>().fillAmount);
            Assert.True(Game.Run(300f, () => Mathf.Approximately(lCamera.orthographicSize, 11f)), "the camera did not zoom back in");

            Assert.True(Game.Run(600f, () => Find("EndScreen(Clone)") != null), "no end screen");
            Assert.Equal("6", Find("Round").GetComponent<TMP_Text>().text);
            // The money is read as the end screen appears. After 4 s its PlayerScore and
            // OpponentScore show the same values.
            int lMoney = Player.Players[0].Money, lOpponent = Player.Players[1].Money;
            Game.Run(4f);
            Assert.Equal(lMoney.ToString(), Find("PlayerScore").transform.Find("Money").GetComponent<TMP_Text>().text);
            Assert.Equal(lOpponent.ToString(), Find("OpponentScore").transform.Find("Money").GetComponent<TMP_Text>().text);

            Do("click QuitButton");
            Game.Run(1f);
            Assert.NotNull(Find("MainMenu(Clone)"));
            // Quitting leaves the menu showing, the network stopped, and no NetLevelManager left
            // in the scene.
            Assert.False(NetworkManager.Singleton.IsListening);
            Assert.Null(Find("NetLevelManager"));

            // A second Play starts a new match that both programs play to the end.
            Do("click PlayButton");
            Assert.True(Game.Run(900f, () => Find("EndScreen(Clone)") != null), "the second match did not end");

            string lOutput = lClient.Output();
            Assert.Contains("Joined the lobby", lOutput);
            // Splitting on "found EndScreen" gives one more piece than there are matches, so
            // exactly two end screens were reached. The menu shows in the program's last
            // Game-scene dump, the one taken after its quit.
            Assert.Equal(2, lOutput.Split("found EndScreen").Length - 1);
            Assert.Contains("MainMenu(Clone)", lOutput.Substring(lOutput.LastIndexOf("scene Game")));
        }

        [Fact]
        public void ServerRpcsFromTheJoiningProgramRunOnTheHostAndClientRpcsOnBoth()
        {
            using SecondProgram lClient = HostAndJoin("until GamblingScreen 60", "show", "quit");

            // The joining side's RemoveWaitingTextServerRpc ended the host's loading animation (checked
            // by HostAndJoin); its ready call and the host's RequestNextPhaseClientRpc started round 1.
            Assert.True(Game.Run(300f, () => Find("GamblingScreen") != null));
            // The joining program, too, logged the start of the gambling phase and dumped a Round
            // text of "1".
            Assert.Equal("1", Find("Round").GetComponent<TMP_Text>().text);
            string lOutput = lClient.Output();
            Assert.Contains("Start Gambling Phase", lOutput);
            Assert.Contains("Round  \"1\"", lOutput);
        }

        [Fact]
        public void TheHostSeesTheJoiningPlayersHandAndStandsAsTheyAre()
        {
            using SecondProgram lClient = HostAndJoin("until Reroll your cards 60", "wait 24", "show", "quit");

            // The host waits until the opponent's player object holds two cards, then 1 s more,
            // before reading the second program's output.
            Assert.True(Game.Run(300f, () => Player.Players[1].GetComponentsInChildren<Card>().Length == 2), "no opponent hand");
            Game.Run(1f);
            string lOutput = lClient.Output();

            // What the joining program shows of its own cards (its player object comes second) and
            // of its own slots...
            string lShow = lOutput.Substring(lOutput.LastIndexOf("scene Game"));
            string lOwnPlayer = lShow.Substring(lShow.LastIndexOf("\nPlayer(Clone)"));
            // Each card block in the dump gives its Border sprite, Type sprite and Power text.
            // These are joined as "Border Type Power" and sorted, so the card order does not
            // matter.
            List<string> lCards = Regex.Matches(lOwnPlayer, @"\n  Card\(Clone\)  at .*\n    Background  sprite \w+\n    Border  sprite (\w+)\n    Type  sprite (\w+)\n    Power  ""(\d+)""")
                .Select(m => m.Groups[1].Value + " " + m.Groups[2].Value + " " + m.Groups[3].Value).OrderBy(c => c).ToList();
            // (the slots come line by line, the host's side first)
            List<string> lStands = Regex.Matches(lShow, @"\n  Ground\(Clone\)  at .*\n    Stand(?:  sprite (\w+))?\n    Bonus  ""([^""]*)""")
                .Where((m, i) => i % 2 == 1).Select(m => m.Groups[1].Value + " " + m.Groups[2].Value.Trim()).OrderBy(c => c).ToList();

            // ...is what the host shows of them, rebuilt from the ActionCardInfo and StandInfo it received.
            Assert.Equal(2, lCards.Count);
            Assert.Equal(lCards, Player.Players[1].GetComponentsInChildren<Card>()
                .Select(c => Sprite(c, "Border") + " " + Sprite(c, "Type") + " " + c.transform.Find("Power").GetComponent<TMP_Text>().text).OrderBy(c => c).ToList());
            Assert.Equal(3, lStands.Count);
            // On the host, the opponent's slots are the ones with no Collider. Their stand sprite
            // and bonus are built into the same string form as the dump's.
            Assert.Equal(lStands, Find("Ground").GetComponentsInChildren<Slot>().Where(s => s.GetComponent<Collider>() == null)
                .Select(s => Sprite(s, "Stand") + " " + s.transform.Find("Bonus").GetComponent<TMP_Text>().text.Trim()).OrderBy(c => c).ToList());
        }

        /// <summary>
        /// When a stand has no sprite, this gives "". That matches the empty group the dump's
        /// pattern yields when the Stand line has no sprite.
        /// </summary>
        private static string Sprite(Component pOwner, string pChild) => pOwner.transform.Find(pChild).GetComponent<SpriteRenderer>().sprite?.name ?? "";
    }
}
