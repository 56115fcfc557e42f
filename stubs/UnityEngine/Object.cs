// Stand-in for the Unity engine's object model: Object (with Unity's null), GameObject, Component,
// Behaviour, MonoBehaviour and ScriptableObject. The lifecycle itself runs in EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal string _name = "";
        internal bool _destroyed;

        public string name
        {
            get => this is Component c && c.gameObject is not null ? c.gameObject._name : _name;
            set { if (this is Component c && c.gameObject is not null) c.gameObject._name = value; else _name = value; }
        }

        static bool IsNull(Object o) => o is null || o._destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && _destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent);

        public static void Destroy(Object obj) => EngineLoop.QueueDestroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject lObject = target is Component c ? c.gameObject : target as GameObject;
            // Marks the root of the hierarchy even when the target sits lower down, whereas Unity
            // applies DontDestroyOnLoad only to root objects and warns for any others.
            if (lObject != null) lObject.transform.root.gameObject._dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            EngineLoop.components.OfType<T>().FirstOrDefault(c => c && (c as Component).gameObject.activeInHierarchy);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject lObject = (ScriptableObject)Activator.CreateInstance(type, true);
            lObject.name = type.Name;
            return lObject;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dontDestroy;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            _name = name;
            bool lRect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            transform = lRect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            _components.Add(transform);
            EngineLoop.roots.Add(this);
            foreach (Type lType in components)
                if (!typeof(Transform).IsAssignableFrom(lType)) AddComponent(lType);
        }

        internal GameObject(string name, Transform pTransform)
        {
            _name = name;
            transform = pTransform;
            transform.gameObject = this;
            _components.Add(transform);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool lWas = activeInHierarchy;
            _activeSelf = value;
            bool lNow = activeInHierarchy;
            if (!lWas && lNow) EngineLoop.Activate(this);
            else if (lWas && !lNow) EngineLoop.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent lRequire in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(lRequire.m_Type0) == null) AddComponent(lRequire.m_Type0);
            Component lComponent = (Component)Activator.CreateInstance(type, true);
            Attach(lComponent);
            if (activeInHierarchy) EngineLoop.Wake(lComponent);
            return lComponent;
        }

        internal void Attach(Component pComponent)
        {
            pComponent.gameObject = this;
            _components.Add(pComponent);
            EngineLoop.components.Add(pComponent);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> lFound = new List<T>();
            Collect(this, includeInactive, lFound);
            return lFound.ToArray();
        }

        static void Collect<T>(GameObject pObject, bool pIncludeInactive, List<T> pFound)
        {
            if (!pIncludeInactive && !pObject.activeInHierarchy) return;
            pFound.AddRange(pObject.GetComponents<T>());
            foreach (Transform lChild in pObject.transform._children.ToArray()) Collect(lChild.gameObject, pIncludeInactive, pFound);
        }

        /// <summary>
        /// The options argument is ignored, so nothing is reported when no component has the
        /// method, whereas Unity reports an error under RequireReceiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (Component lComponent in _components.ToArray())
                if (lComponent is MonoBehaviour) EngineLoop.Send(lComponent, methodName, value == null ? Array.Empty<object>() : new[] { value });
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal bool _awoken, _started, _enabledCalled;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        /// <summary>
        /// Compares the strings directly, so a tag that is not defined just gives false here,
        /// unlike Unity, which reports an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string pTag) => gameObject.tag == pTag;

        internal virtual bool IsEnabled => true;
        internal virtual void Tick() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy) EngineLoop.SetEnabledState(this, value);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
        internal override bool IsEnabled => m_Enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this);
        public static void print(object message) => Debug.Log(message);
    }
}
