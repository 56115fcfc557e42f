// Stand-in for Unity's rendering parts: Renderer, MeshRenderer, SpriteRenderer, Sprite, Texture2D,
// Material, the Animator with states, ParticleSystem and its force field, and the URP Volume.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        /// <summary>
        /// The width and height are ignored here, and the stub exposes no size; Unity allocates a
        /// texture of those dimensions.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    /// <summary>A blank placeholder picture with a name.</summary>
    public class Sprite : Object
    {
        /// <summary>
        /// The texture, rect and pivot are ignored and a blank sprite is returned, whereas Unity
        /// builds the sprite from that region of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly HashSet<string> _keywords = new HashSet<string>();

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public float GetFloat(string pName) => _floats.TryGetValue(pName, out float v) ? v : 0f;
        public void SetFloat(string pName, float value) => _floats[pName] = value;
        public Color GetColor(string pName) => _colors.TryGetValue(pName, out Color c) ? c : pName == "_Color" ? Color.white : Color.clear;
        public void SetColor(string pName, Color value) => _colors[pName] = value;
        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Bounds m_LocalBounds = new Bounds(Vector3.zero, Vector3.one);
        Material _instance;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// On first read a new, empty Material is made. Unity's Renderer.material instead returns
        /// an instance copied from the renderer's shared material.
        /// </summary>
        public Material material => _instance ??= new Material { name = "Default (Instance)" };
        public Bounds localBounds { get => m_LocalBounds; set => m_LocalBounds = value; }
        public Bounds bounds
        {
            get
            {
                // Only scale is applied to the size and the rotation is ignored, so a rotated
                // object keeps its unrotated extents. Unity's bounds is the world-axis box that
                // encloses the rotated shape.
                Vector3 lSize = Vector3.Scale(m_LocalBounds.size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(m_LocalBounds.center), new Vector3(Mathf.Abs(lSize.x), Mathf.Abs(lSize.y), Mathf.Abs(lSize.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public struct AnimatorStateInfo { public int shortNameHash; public float length; }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>One state of an animator's controller: entered by its trigger, lasting its length.</summary>
    [Serializable]
    public class AnimatorState
    {
        public string name;
        public string trigger;
        public float length;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public List<string> events = new List<string>();
    }

    /// <summary>
    /// Holds the states the scene builder gives it (what a controller asset holds). A trigger enters
    /// its state; when the state's time is over its behaviours get OnStateExit and its animation
    /// events are sent. A trigger with no state is only recorded.
    /// </summary>
    public class Animator : Behaviour
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        AnimatorState _current;
        float _time;
        bool _running;

        public string currentStateName => _current?.name;

        public void SetTrigger(string pName)
        {
            AnimatorState lState = states.FirstOrDefault(s => s.trigger == pName);
            if (lState == null) return;
            _current = lState;
            _time = 0f;
            _running = true;
        }

        /// <summary>Triggers enter their state at once, so none is left pending to clear.</summary>
        public void ResetTrigger(string pName) { }

        /// <summary>
        /// The hash comes from string.GetHashCode, not Animator.StringToHash as in Unity, so it
        /// will not equal hashes made with StringToHash.
        /// </summary>
        static AnimatorStateInfo Info(AnimatorState pState) => new AnimatorStateInfo { shortNameHash = pState.name.GetHashCode(), length = pState.length };

        internal override void Tick()
        {
            if (!_running) return;
            _time += Time.deltaTime;
            // A state ends once its length has passed, and OnStateExit then fires with layer 0. In
            // Unity, OnStateExit fires when a transition in the controller leaves the state.
            if (_time < _current.length) return;
            _running = false;
            AnimatorState lState = _current;
            foreach (StateMachineBehaviour lBehaviour in lState.behaviours) lBehaviour.OnStateExit(this, Info(lState), 0);
            // Every event is sent only when the state ends. Unity fires animation events at their
            // own times within the clip.
            foreach (string lEvent in lState.events) if (this) gameObject.SendMessage(lEvent);
        }
    }

    public class ParticleSystemForceField : Behaviour { }

    public class ParticleSystem : Component
    {
        [SerializeField] float m_SimulationSpeed = 1f;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] float m_StartLifetime = 1f;
        [SerializeField] List<Burst> m_Bursts = new List<Burst>();
        [SerializeField] List<ParticleSystemForceField> m_Influences = new List<ParticleSystemForceField>();
        bool _playing;
        float _time;

        public bool isPlaying => _playing;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ExternalForcesModule externalForces => new ExternalForcesModule(this);

        public void Play()
        {
            _playing = true;
            _time = 0f;
            foreach (ParticleSystem lChild in GetComponentsInChildren<ParticleSystem>()) if (lChild != this) { lChild._playing = true; lChild._time = 0f; }
        }

        public void Stop() { _playing = false; }

        // After the start lifetime, a burst influenced by force fields reaches them as a particle collision.
        internal override void Tick()
        {
            if (!_playing) return;
            float lBefore = _time;
            _time += Time.deltaTime * m_SimulationSpeed;
            if (lBefore < m_StartLifetime && _time >= m_StartLifetime)
            {
                if (m_Bursts.Any(b => b.count.constant > 0))
                    foreach (ParticleSystemForceField lField in m_Influences.ToArray())
                        if (lField) lField.gameObject.SendMessage("OnParticleCollision", gameObject);
                // The system stops by itself once the start lifetime has elapsed, whatever its
                // duration or looping settings.
                _playing = false;
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem _system;
            internal MainModule(ParticleSystem pSystem) { _system = pSystem; }
            public float simulationSpeed { get => _system.m_SimulationSpeed; set => _system.m_SimulationSpeed = value; }
            public MinMaxGradient startColor { get => new MinMaxGradient(_system.m_StartColor); set => _system.m_StartColor = value.color; }
            public MinMaxCurve startLifetime { get => _system.m_StartLifetime; set => _system.m_StartLifetime = value.constant; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem pSystem) { _system = pSystem; }
            public void SetBurst(int index, Burst burst)
            {
                while (_system.m_Bursts.Count <= index) _system.m_Bursts.Add(new Burst());
                _system.m_Bursts[index] = burst;
            }
        }

        public struct ExternalForcesModule
        {
            readonly ParticleSystem _system;
            internal ExternalForcesModule(ParticleSystem pSystem) { _system = pSystem; }
            public void AddInfluence(ParticleSystemForceField field) { if (!_system.m_Influences.Contains(field)) _system.m_Influences.Add(field); }
        }

        [Serializable]
        public struct Burst
        {
            public float time;
            public MinMaxCurve count;
            public Burst(float time, MinMaxCurve count) { this.time = time; this.count = count; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
        }
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }

    /// <summary>Named by a using directive in AudioManager; nothing of it is used.</summary>
    public class DebugUI { }
}

namespace UnityEngine.Rendering.Universal
{
    public class ColorAdjustments : VolumeComponent { }
    public class ColorCurves : VolumeComponent { }
}
