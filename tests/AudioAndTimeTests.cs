/*
 * Drives the boot scene's AudioManager and TimeManager through their public calls and checks what
 * Unity then shows: which AudioSource components play which clip, at what volume and pitch, the
 * mixer's current snapshot, and Time.timeScale and Time.fixedDeltaTime. Each test boots the world,
 * acts, and advances simulated time with Game.Run before it asserts. The state under test lives in
 * the AudioManager.instance and TimeManager.instance singletons and in static values such as
 * AudioManager.SFX_VOLUME.
 */
using System.Collections.Generic;
using System.Linq;
using Com.BriroRex.Titan.Host;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Com.BriroRex.Titan.Tests
{
    /// <summary>The audio manager and the slow motion, as the boot scene wires them.</summary>
    public class AudioAndTimeTests
    {
        private static AudioManager Audio => AudioManager.instance;
        private static SfxSO Sfx => AudioManager.instance.sfxList;
        /// <summary>
        /// Only sources that are still playing count, so a stopped or finished sound disappears
        /// from the result; that is what lets the tests assert Empty after a stop or a fade.
        /// </summary>
        private static AudioSource[] Sources(AudioClip pClip) => Audio.GetComponents<AudioSource>().Where(s => s.clip == pClip && s.isPlaying).ToArray();

        /// <summary>
        /// Game.Run(Game.FRAME) advances one frame after the world starts, before any test reads
        /// the singletons or the sources.
        /// </summary>
        private static void Boot()
        {
            World.Start();
            Game.Run(Game.FRAME);
        }

        #region Audio

        [Fact]
        public void TheMenuMusicFadesInAndASoundPlaysOnAnIdleSourceScaledBySfxVolume()
        {
            Boot();
            AudioSource lMusic = Sources(Audio.musicList.Menu).Single();
            // Right after boot the menu music is still fading in, so its volume must be at most
            // 0.5; after another 0.6 s it has reached exactly 1.
            Assert.InRange(lMusic.volume, 0f, 0.5f);
            Game.Run(0.6f);
            Assert.Equal(1f, lMusic.volume);

            // The sound's volume is its own volume times SFX_VOLUME: 0.8 × 0.5 = 0.4, checked to
            // four decimals. SFX_VOLUME is static, so it is set back to 1 at once to keep later
            // tests unaffected.
            AudioManager.SFX_VOLUME = 0.5f;
            Audio.PlaySfx(Sfx.ClicButton, 0.8f, 1f, 0.05f);
            AudioManager.SFX_VOLUME = 1f;
            AudioSource lSound = Sources(Sfx.ClicButton).Single();
            Assert.Equal(0.4f, lSound.volume, 4);
            // The fourth argument, 0.05, lets the pitch vary around 1f, so any value from 0.95 to
            // 1.05 is accepted.
            Assert.InRange(lSound.pitch, 0.95f, 1.05f);
            Game.Run(0.6f);
            // A click sound is expected to finish within 0.6 s; the fade test further down relies
            // on this to get an idle source.
            Assert.False(lSound.isPlaying);
        }

        [Fact]
        public void AFullPoolDropsTheSoundAndANullClipIsRefused()
        {
            Boot();
            List<string> lLogs = World.Logs();
            // Five sounds are started and all keep playing; the sixth is then expected to be
            // dropped rather than take one of their sources, so each of the five still plays on
            // exactly one source.
            AudioClip[] lClips = { Sfx.TakeCard, Sfx.PutCard, Sfx.TakeDamage, Sfx.InflictDamage, Sfx.SplashCoins };
            foreach (AudioClip lClip in lClips) Audio.PlaySfx(lClip, 1f, 1f, 0f, true);

            Audio.PlaySfx(Sfx.EarnCoins);
            Assert.Empty(Sources(Sfx.EarnCoins));
            Assert.All(lClips, c => Assert.Single(Sources(c)));

            // lLogs was taken before the call and is read after it, so it holds messages logged
            // after World.Logs() returned.
            Audio.PlayMusic(null);
            Assert.Contains("Warning: AudioClip is null", lLogs);
        }

        [Fact]
        public void AFadeOutLowersTheVolumeOverItsTimeThenStopsTheSource()
        {
            Boot();
            Game.Run(0.6f);
            AudioSource lMusic = Sources(Audio.musicList.Menu).Single();

            // Halfway through a 1 s fade-out the volume lies between 0.4 and 0.6 and the source
            // still plays; 0.1 s after the fade is over it has stopped.
            Audio.FadeOutMusic(Audio.musicList.Menu, 1f);
            Game.Run(0.5f);
            Assert.InRange(lMusic.volume, 0.4f, 0.6f);
            Assert.True(lMusic.isPlaying);
            Game.Run(0.6f);
            Assert.False(lMusic.isPlaying);

            // Idle sources are not faded: a sound played on one during a fade of every sound plays on.
            Audio.PlaySfx(Sfx.ClicButton);
            // The click is given 0.6 s to end, so its source is idle when FadeOutAllSfx starts.
            // The Spin sound played next keeps volume 1 after 0.3 s of that 1 s fade.
            Game.Run(0.6f);
            Audio.FadeOutAllSfx(1f);
            Audio.PlaySfx(Sfx.Spin, 1f, 1f, 0f);
            Game.Run(0.3f);
            Assert.Equal(1f, Sources(Sfx.Spin).Single().volume);
        }

        [Fact]
        public void StopVolumePitchAndLoopActOnEverySourceHoldingTheClip()
        {
            Boot();
            // Spin is played twice, so two sources hold it; Cheers is a third sound that the Spin
            // calls below must leave as it is.
            Audio.PlaySfx(Sfx.Spin);
            Audio.PlaySfx(Sfx.Spin);
            Audio.PlaySfx(Sfx.Cheers);
            AudioSource[] lSpins = Sources(Sfx.Spin);
            Assert.Equal(2, lSpins.Length);

            // All three setters take the clip and change every source playing it. Both Spin
            // sources must end at volume 0.3, pitch 1.5 and looping, while Cheers stays at volume
            // 1.
            Audio.SetSfxVolume(0.3f, Sfx.Spin);
            Audio.SetSfxPitch(1.5f, Sfx.Spin);
            Audio.SetSfxLoop(true, Sfx.Spin);
            Assert.All(lSpins, s => Assert.Equal((0.3f, 1.5f, true), (s.volume, s.pitch, s.loop)));
            Assert.Equal(1f, Sources(Sfx.Cheers).Single().volume);

            // Stopping Spin must leave no source playing it and must not stop Cheers.
            Audio.StopSfx(Sfx.Spin);
            Assert.Empty(Sources(Sfx.Spin));
            Assert.Single(Sources(Sfx.Cheers));
        }

        [Fact]
        public void TheMutedEffectSwitchesTheMixerSnapshotOnceItsTransitionIsOver()
        {
            Boot();
            AudioMixer lMixer = Host.Assets.Mixer;
            Game.Run(0.6f);
            Assert.Equal("FilterOff", lMixer.currentSnapshot.name);

            // The snapshot does not change at once: 0.3 s after the call it is still FilterOff,
            // and by 0.6 s it is FilterOn.
            Audio.SetMutedEffect(true);
            Game.Run(0.3f);
            Assert.Equal("FilterOff", lMixer.currentSnapshot.name);
            Game.Run(0.3f);
            Assert.Equal("FilterOn", lMixer.currentSnapshot.name);
        }

        [Fact]
        public void ASecondAudioManagerDestroysItself()
        {
            Boot();
            AudioManager lFirst = Audio;
            AudioManager lSecond = new GameObject("AnotherAudio").AddComponent<AudioManager>();
            Game.Run(Game.FRAME);

            // Unity's bool conversion of a destroyed object is false, so this asserts that the
            // second manager destroyed itself within one frame and that the instance is still the
            // first one.
            Assert.False(lSecond);
            Assert.Same(lFirst, AudioManager.instance);
        }

        #endregion

        #region Slow motion

        [Fact]
        public void SlowMotionRampsTheTimeScaleFromATenthBackToOneInRealSeconds()
        {
            Boot();
            // The slow motion starts at a time scale of 0.1, and fixedDeltaTime is scaled with it:
            // 0.02 × 0.1 = 0.002.
            TimeManager.instance.SetModeSlowMo(0.1f, 1f);
            Game.Run(Game.FRAME);
            Assert.Equal(0.1f, Time.timeScale, 2);
            Assert.Equal(0.002f, Time.fixedDeltaTime, 4);

            Game.Run(0.5f);
            // After 0.5 s of the 1 s ramp the scale has only climbed to 0.11–0.14, so the ramp is
            // not linear; once the second has passed, both values are back at 1 and 0.02.
            Assert.InRange(Time.timeScale, 0.11f, 0.14f);
            Game.Run(0.6f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0.02f, Time.fixedDeltaTime, 5);
        }

        [Fact]
        public void ADelayedSlowMotionKeepsTheTimeScaleUntilItsDelayIsOver()
        {
            Boot();
            // The third argument is a delay of 0.5 s. At 0.4 s the time scale is still 1, and by
            // 0.6 s it has dropped to about 0.1.
            TimeManager.instance.SetModeSlowMo(0.1f, 1f, 0.5f);
            Game.Run(0.4f);
            Assert.Equal(1f, Time.timeScale);

            Game.Run(0.2f);
            Assert.InRange(Time.timeScale, 0.09f, 0.15f);
        }

        [Fact]
        public void ASecondTimeManagerDestroysItself()
        {
            Boot();
            TimeManager lSecond = new GameObject("AnotherTime").AddComponent<TimeManager>();
            Game.Run(Game.FRAME);

            // As with the audio manager, a false bool here means the new TimeManager was
            // destroyed, while the boot scene's instance is still alive.
            Assert.False(lSecond);
            Assert.True(TimeManager.instance);
        }

        #endregion
    }
}
