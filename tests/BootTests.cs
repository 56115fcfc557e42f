/*
 * Runs the boot scene as a first start and as a restart with a save that marks the tutorial as
 * passed, and checks which scene follows: FTUE in the first case, MainMenu in the second.
 */
using System.IO;
using Com.BriroRex.Titan.Host;
using Com.BriroRex.Titan.Save;
using Xunit;

namespace Com.BriroRex.Titan.Tests
{
    /// <summary>The boot scene leads to the tutorial, or to the main menu once the save says it was passed.</summary>
    public class BootTests
    {
        [Fact]
        public void FirstRunGoesToTheTutorialAfterTheIntroDelay()
        {
            World.Start();

            // At 1.5 s the intro is still showing; by 2.5 s the game has moved on to the tutorial
            // scene.
            Game.Run(1.5f);
            Assert.Equal("Intro", Game.SceneName);
            Game.Run(1f);
            Assert.Equal("FTUE", Game.SceneName);
        }

        [Fact]
        public void PassedTutorialIsSavedOnQuitAndLeadsToTheMainMenuNextStart()
        {
            // World.Start returns the data directory it uses. Passing that same directory to the
            // second start makes it read the save.json written when the game quit.
            string lData = World.Start();
            SaveManager.Instance.saveData.passedTuto = true;
            Game.Quit();
            // The file has to hold the flag exactly as "passedTuto": true, with one space after
            // the colon, for this text match to succeed.
            Assert.Contains("\"passedTuto\": true", File.ReadAllText(Path.Combine(lData, "save.json")));

            World.Start(lData);
            Game.Run(2.5f);

            Assert.Equal("MainMenu", Game.SceneName);
            Assert.Contains("MainMenu(Clone)", Commands.Show());
        }
    }
}
