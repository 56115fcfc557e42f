// Stand-in for Unity's audio: silent clips with a length, sources that play them in real time, the
// listener's volume, and a mixer with named groups and snapshots.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A silent placeholder clip.</summary>
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0f : (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        bool _playing;
        float _time;

        public bool isPlaying => _playing;

        public void Play()
        {
            _playing = clip != null;
            _time = 0f;
        }

        public void Stop() { _playing = false; }

        // Audio runs on real time; a clip that doesn't loop stops after length / pitch.
        internal override void Tick()
        {
            if (!_playing) return;
            _time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
            if (!loop && _time >= clip.length) _playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        public List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();
        AudioMixerSnapshot _current, _next;
        float _switchAt;

        /// <summary>The snapshot the mixer is in now (a transition ends after its time, in real seconds).</summary>
        public AudioMixerSnapshot currentSnapshot
        {
            get
            {
                if (_next != null && Time.unscaledTime >= _switchAt) { _current = _next; _next = null; }
                return _current;
            }
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => g.name.Contains(subPath)).ToArray();
        public AudioMixerSnapshot FindSnapshot(string name) => snapshots.FirstOrDefault(s => s.name == name);

        internal void TransitionTo(AudioMixerSnapshot pSnapshot, float pTime)
        {
            _ = currentSnapshot;
            _next = pSnapshot;
            _switchAt = Time.unscaledTime + pTime;
        }
    }

    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;
        public void TransitionTo(float timeToReach) => audioMixer.TransitionTo(this, timeToReach);
    }
}
