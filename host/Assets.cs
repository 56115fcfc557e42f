using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

namespace Com.BriroRex.Titan.Host
{
    /// <summary>
    /// The project's assets that scenes share: the sound lists with silent clips and the music
    /// mixer. Made once per world.
    /// </summary>
    public static class Assets
    {
        #region Variables

        private static SfxSO _sfx;
        private static MusicSO _music;
        private static AudioMixer _mixer;

        #endregion

        #region Properties

        public static SfxSO Sfx => _sfx ??= MakeSounds<SfxSO>(0.5f);
        public static MusicSO Music => _music ??= MakeSounds<MusicSO>(60f);
        public static AudioMixer Mixer => _mixer ??= MakeMixer();

        #endregion

        #region Methods

        /// <summary>A list asset with a silent clip of pSeconds in each of its fields.</summary>
        private static T MakeSounds<T>(float pSeconds) where T : ScriptableObject
        {
            T lList = ScriptableObject.CreateInstance<T>();
            foreach (FieldInfo lField in typeof(T).GetFields())
                if (lField.FieldType == typeof(AudioClip)) lField.SetValue(lList, Build.Clip(lField.Name, pSeconds));
            return lList;
        }

        private static AudioMixer MakeMixer()
        {
            AudioMixer lMixer = new AudioMixer { name = "MusicMixer" };
            lMixer.groups.Add(new AudioMixerGroup { name = "Master", audioMixer = lMixer });
            lMixer.snapshots.Add(new AudioMixerSnapshot { name = "FilterOn", audioMixer = lMixer });
            lMixer.snapshots.Add(new AudioMixerSnapshot { name = "FilterOff", audioMixer = lMixer });
            return lMixer;
        }

        internal static void Reset()
        {
            _sfx = null;
            _music = null;
            _mixer = null;
        }

        #endregion
    }
}
