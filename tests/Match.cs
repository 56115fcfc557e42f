using System.Linq;
using Com.BriroRex.Titan.Host;
using Com.BriroRex.Titan.LevelManager;
using Com.BriroRex.Titan.PlayerScripts;
using Unity.Netcode;
using UnityEngine;
using Xunit;
using static Com.BriroRex.Titan.Tests.World;

namespace Com.BriroRex.Titan.Tests
{
    /// <summary>
    /// A match hosted by this process from its main menu, joined by a second program.
    /// </summary>
    public static class Match
    {
        public const float SPEED = 30f;

        /// <summary>Hosts, starts a second program that joins, and waits for it to arrive.</summary>
        public static SecondProgram HostAndJoin(params string[] pClientCommands)
        {
            StartAtMainMenu();
            Game.Port = SecondProgram.FreePort();
            Game.Speed = SPEED;
            Do("click PlayButton");
            Game.Run(1f);
            Assert.Equal("Game", Game.SceneName);
            Assert.True(NetworkManager.Singleton.IsHost);
            Assert.NotNull(Find("MatchLoading"));

            SecondProgram lClient = new SecondProgram(Game.Port, SPEED, new[] { "wait 3", "click PlayButton" }.Concat(pClientCommands).ToArray());
            Assert.True(Game.Run(300f, () => Player.Players[1] && Find("MatchLoading") == null), "nobody joined");
            return lClient;
        }

        /// <summary>A match whose second player only watches; it stands at round 1's gambling phase.</summary>
        public static SecondProgram AtFirstGambling()
        {
            SecondProgram lClient = HostAndJoin("wait 400", "quit");
            Assert.True(Game.Run(300f, () => Find("GamblingScreen") != null), "no gambling phase");
            Game.Run(1f);
            return lClient;
        }

        /// <summary>Runs the match until its next reflexion phase has begun.</summary>
        public static void UntilReflexion()
        {
            bool lStarted = false;
            NetLevelManager.OnReflexionPhaseStart += () => lStarted = true;
            Assert.True(Game.Run(300f, () => lStarted), "no reflexion phase");
            Game.Run(0.5f);
        }

        public static Player Me => Player.Players[0];
        public static Player Opponent => Player.Players[1];
        public static Card[] Hand(Player pPlayer) => pPlayer.GetComponentsInChildren<Card>();

        public static Vector2 At(Component pObject) => Commands.ScreenPoint(pObject.gameObject);

        /// <summary>Presses on pFrom, moves onto pTo and, unless pHold, releases there.</summary>
        public static void Drag(Vector2 pFrom, Vector2 pTo, bool pHold = false)
        {
            if (!pHold)
            {
                Commands.Drag(pFrom, pTo);
                return;
            }
            for (int i = 0; i <= 10; i++)
            {
                Input.SetPointer(pFrom + (pTo - pFrom) * (i / 10f), true);
                Game.Run(Game.FRAME);
            }
        }

        public static void Release(Vector2 pAt)
        {
            Input.SetPointer(pAt, false);
            Game.Run(Game.FRAME);
        }
    }
}
