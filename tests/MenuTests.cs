/*
 * Drives the running program through its main-menu screens with the World helpers. Each test
 * starts with the tutorial already passed, issues player commands by object name through Do, and
 * advances simulated time with Game.Run. It then checks which objects exist, which animator state
 * they are in, or which audio clip is playing. Screens are found by their instantiated clone
 * names, so the wait between a click and an assertion must cover any close animation before the
 * old screen is gone. Swipe tests read the shown screen through Shown.
 */
using Com.BriroRex.Titan.Host;
using Com.BriroRex.Titan.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Com.BriroRex.Titan.Tests.World;

namespace Com.BriroRex.Titan.Tests
{
    /// <summary>Menus and screens, popups, swipe navigation.</summary>
    public class MenuTests
    {
        [Fact]
        public void ScreensOpenFromTheMenuAndGoBackToIt()
        {
            StartAtMainMenu();
            // The menu must already be in its Open state, so the Close state checked after the
            // click can only come from that click.
            Assert.Equal("Open", Find("MainMenu(Clone)").GetComponent<Animator>().currentStateName);

            Do("click CollectionButton");
            // After 0.1 s the old menu is still present in its Close state with the slide sound
            // playing; only after a further 0.5 s is it removed and the collection screen created.
            Game.Run(0.1f);
            Assert.Equal("Close", Find("MainMenu(Clone)").GetComponent<Animator>().currentStateName);
            // Searches every AudioSource on the AudioManager object, so the test holds whichever
            // of them plays the clip.
            Assert.Contains(AudioManager.instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip == AudioManager.instance.sfxList.WhooshUISlide);
            Game.Run(0.5f);
            Assert.Null(Find("MainMenu(Clone)"));
            Assert.NotNull(Find("CollectionScreen(Clone)"));

            // NextButton leaves the collection screen. VIPPassButton, clicked from the screen it
            // leads to, opens the pass screen while the main menu stays absent.
            Do("click NextButton");
            Game.Run(0.5f);
            Assert.Null(Find("CollectionScreen(Clone)"));
            Do("click VIPPassButton");
            Game.Run(0.5f);
            Assert.NotNull(Find("VIPPassScreen(Clone)"));
            Assert.Null(Find("MainMenu(Clone)"));

            // Quitting the pass screen brings the main menu back, and its top settings button
            // opens the popup within 0.1 s.
            Do("click QuitButton");
            Game.Run(0.5f);
            Assert.Null(Find("VIPPassScreen(Clone)"));
            Assert.NotNull(Find("MainMenu(Clone)"));
            Do("click TopSettingsButton");
            Game.Run(0.1f);
            Assert.NotNull(Find("SettingsPopup(Clone)"));
        }

        [Fact]
        public void PopupClosesThroughItsCloseStateAndTasksSwitchLists()
        {
            StartAtMainMenu();

            // The tasks popup opens on the daily list. The Pass and Daily buttons swap which list
            // object exists without any wait, so the swap happens inside the click itself.
            Do("click TasksButton");
            Game.Run(0.3f);
            Assert.NotNull(Find("DailyTasks"));
            Assert.Null(Find("PassTasks"));
            Do("click PassButton");
            Assert.NotNull(Find("PassTasks"));
            Assert.Null(Find("DailyTasks"));
            Do("click DailyButton");
            Assert.NotNull(Find("DailyTasks"));

            // Closing passes through the Close animator state at 0.1 s, and the popup object is
            // gone 0.3 s after the click.
            Do("click CloseButton");
            Game.Run(0.1f);
            Assert.Equal("Close", Find("TasksPopup(Clone)").GetComponent<Animator>().currentStateName);
            Game.Run(0.2f);
            Assert.Null(Find("TasksPopup(Clone)"));

            // Two popups are opened back to back, so ClearPopups has to remove both objects and
            // empty CurrentPopups, not just close the top one.
            Do("click SettingsButton");
            Do("click TasksButton");
            Game.Run(0.3f);
            UIManager.ClearPopups();
            Game.Run(0.3f);
            Assert.Null(Find("SettingsPopup(Clone)"));
            Assert.Null(Find("TasksPopup(Clone)"));
            Assert.Empty(UIManager.CurrentPopups);
        }

        [Fact]
        public void SettingsSlidersSetTheVolumes()
        {
            StartAtMainMenu();
            // These values are set before the popup opens, so the slider shows its start value
            // taken from AudioListener.volume: 0.8 reads back as 0.8.
            AudioListener.volume = 0.8f;
            AudioManager.SFX_VOLUME = 0.9f;

            Do("click SettingsButton");
            Game.Run(0.1f);
            Assert.Equal(0.8f, Find("VolumeSlider").GetComponent<UnityEngine.UI.Slider>().value);
            Do("set VolumeSlider 0.3");
            Do("set SfxSlider 0.6");

            Assert.Equal(0.3f, AudioListener.volume);
            Assert.Equal(0.6f, AudioManager.SFX_VOLUME);
            // World.Start does not reset these statics, so they are put back to 1 for later tests.
            AudioListener.volume = AudioManager.SFX_VOLUME = 1f;
        }

        [Fact]
        public void TutorialButtonLoadsTheTutorialOnceAndTheMenuShowsWhenItEnds()
        {
            StartAtMainMenu();
            Do("click SettingsButton");
            Game.Run(0.1f);

            // The tutorial button is clicked twice. If the camera found after the first load were
            // replaced by a second load, the old object would be destroyed and compare false.
            Do("click TutorialButton");
            Game.Run(0.3f);
            Do("click TutorialButton");
            Game.Run(0.4f);
            Assert.Equal("FTUE", Game.SceneName);
            GameObject lTutorialCamera = Find("Main Camera");
            Game.Run(1f);
            Assert.True(lTutorialCamera, "the tutorial was loaded a second time");
            // An alpha of 0 on the Black overlay means the fade-in has finished.
            Assert.Equal(0f, Find("Black").GetComponent<Image>().color.a);

            Do("click SkipButton");
            // This form of Game.Run returns true as soon as the predicate holds within the 2 s.
            Assert.True(Game.Run(2f, () => Find("MainMenu(Clone)") != null), "the main menu did not load");
            Game.Run(0.5f);
            // Settings opening again shows that the menu reached from the tutorial is usable.
            Do("click SettingsButton");
            Game.Run(0.1f);
            Assert.NotNull(Find("SettingsPopup(Clone)"));
        }

        [Fact]
        public void SwipingPastTheThresholdShowsTheNeighbourAndShortSwipesSnapBack()
        {
            StartAtMainMenu();
            Assert.Equal("HomeScreen", Shown());

            // A -200 swipe stays under the threshold and snaps back to x 0; -400 passes it. The
            // order of screens is Shop, Home, Events: -900 from Events and 900 from Shop both stay
            // put at the ends.
            Do("swipe SwipingMenu -200");
            Game.Run(0.5f);
            Assert.Equal("HomeScreen", Shown());
            Assert.Equal(0f, Find("HomeScreen").transform.localPosition.x);

            Do("swipe SwipingMenu -400");
            Game.Run(0.5f);
            Assert.Equal("EventsScreen", Shown());
            Do("swipe SwipingMenu -900");
            Game.Run(0.5f);
            Assert.Equal("EventsScreen", Shown());

            Do("click Shop");
            Game.Run(0.5f);
            Assert.Equal("ShopScreen", Shown());
            Do("swipe SwipingMenu 900");
            Game.Run(0.5f);
            Assert.Equal("ShopScreen", Shown());
            Do("swipe SwipingMenu -400");
            Game.Run(0.5f);
            Assert.Equal("HomeScreen", Shown());
        }

        /// <summary>
        /// Takes the name of the first child of the ShownScreen object.
        /// </summary>
        private static string Shown() => Find("ShownScreen").transform.GetChild(0).name;
    }
}
