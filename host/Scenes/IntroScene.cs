/*
 * Builds the boot scene. It creates the intro script with the scene names it should load, then the
 * save, audio, time, fade and analytics managers filled from Assets, and it ends with EndScene.
 */
using Com.BriroRex.Titan.Save;
using Com.BriroRex.Titan.UI;
using Com.BriroRex.Titan.Utils.Analytics;
using UnityEngine;
using UnityEngine.UI;
using static Com.BriroRex.Titan.Host.Build;

namespace Com.BriroRex.Titan.Host.Scenes
{
    /// <summary>
    /// The boot scene: IntroScript and the persistent managers.
    /// </summary>
    public static class IntroScene
    {
        public static void Build()
        {
            IntroScript lIntro = Root("IntroScript", typeof(IntroScript)).GetComponent<IntroScript>();
            Set(lIntro, "_ftueSceneName", "FTUE");
            Set(lIntro, "_mainMenuSceneName", "MainMenu");

            SaveManager lSave = Root("SaveManager", typeof(SaveManager)).GetComponent<SaveManager>();
            // Each collection is requested by name and count, for example three star skins and one
            // cloud skin. The deck takes DECK_SIZE stands starting at index 0, and GetRange throws
            // if Assets.Stands is shorter than that.
            lSave.collectionStar = Assets.Collection("StarSkin", 3);
            lSave.collectionSun = Assets.Collection("SunSkin", 2);
            lSave.collectionMoon = Assets.Collection("MoonSkin", 2);
            lSave.collectionCloud = Assets.Collection("CloudSkin", 1);
            lSave.avatars = Assets.Collection("Avatar", 3);
            lSave.avatarFrames = Assets.Collection("Frame", 2);
            lSave.standsDeck = Assets.Stands.GetRange(0, Assets.DECK_SIZE);

            AudioManager lAudio = Root("AudioManager", typeof(AudioManager)).GetComponent<AudioManager>();
            lAudio.sfxList = Assets.Sfx;
            lAudio.musicList = Assets.Music;
            Set(lAudio, "_musicAudioMixer", Assets.Mixer);

            Root("TimeManager", typeof(TimeManager));

            GameObject lFondu = Root("FonduNoir", typeof(Canvas), typeof(FonduNoir));
            Image lBlack = Child(lFondu, "Black", typeof(Image)).GetComponent<Image>();
            // The fade image starts fully transparent, so the scene opens uncovered.
            lBlack.color = Color.clear;
            Set(lFondu.GetComponent<FonduNoir>(), "_image", lBlack);

            Set(Root("AnalyticsManager", typeof(AnalyticsManager)).GetComponent<AnalyticsManager>(), "environment", Environment.production);

            EndScene();
        }
    }
}
