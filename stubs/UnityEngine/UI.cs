// Stand-in for Unity's UI (UnityEngine.UI), UnityEvents (with persistent calls, as a scene sets
// them), the pointer and drag handler interfaces, scenes, and the editor calls the scripts make.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call set in the scene: a public method of a target object, with fixed arguments.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object[] arguments = new object[0];

        internal void Invoke(object[] pDynamic)
        {
            if (!target) return;
            // When the call has fixed arguments they replace the event's arguments entirely. The
            // method is chosen by name and parameter count only, whereas Unity also matches the
            // parameter types.
            object[] lArgs = arguments.Length > 0 ? arguments : pDynamic;
            MethodInfo lMethod = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == lArgs.Length)
                ?? throw new MissingMethodException(target.GetType().Name, methodName);
            lMethod.Invoke(target, lArgs);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>What the scene's inspector would set: a call to pMethodName on pTarget.</summary>
        public void AddPersistentListener(Object pTarget, string pMethodName, params object[] pArguments) =>
            m_PersistentCalls.Add(new PersistentCall { target = pTarget, methodName = pMethodName, arguments = pArguments });

        protected void InvokePersistent(object[] pDynamic)
        {
            foreach (PersistentCall lCall in m_PersistentCalls.ToArray())
            {
                try { lCall.Invoke(pDynamic); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                catch (MissingMethodException e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> _listeners = new List<UnityAction>();
        List<UnityAction> Listeners => _listeners ??= new List<UnityAction>();
        public void AddListener(UnityAction call) => Listeners.Add(call);
        public void RemoveListener(UnityAction call) => Listeners.Remove(call);
        public void RemoveAllListeners() => Listeners.Clear();

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction lCall in Listeners.ToArray()) lCall();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        List<UnityAction<T0>> Listeners => _listeners ??= new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => Listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => Listeners.Remove(call);
        public void RemoveAllListeners() => Listeners.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> lCall in Listeners.ToArray()) lCall(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Selectable : Behaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>A player's tap: the click goes through only on an active, interactable button.</summary>
        public void Press()
        {
            if (isActiveAndEnabled && interactable) m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public float value
        {
            get => m_Value;
            set
            {
                // The range is fixed to 0..1 here, with no whole-number rounding. Unity's Slider
                // clamps to its minValue and maxValue.
                float lValue = Mathf.Clamp01(value);
                if (lValue == m_Value) return;
                m_Value = lValue;
                m_OnValueChanged.Invoke(lValue);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        /// <summary>
        /// Setting the value raises no event in this stub, while Unity's Scrollbar invokes
        /// onValueChanged.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    public class CanvasScaler : Behaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static string s_pending, s_active = "";
        static AsyncOperation s_operation;

        /// <summary>The host's builder of a scene: it creates that scene's objects.</summary>
        public static void RegisterBuilder(string pSceneName, Action pBuilder) => s_builders[pSceneName] = pBuilder;

        public static Scene GetActiveScene() => new Scene { name = s_active };

        public static void LoadScene(string sceneName) { s_pending = sceneName; s_operation = null; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            s_pending = sceneName;
            return s_operation = new AsyncOperation();
        }

        internal static bool ProcessPendingLoad()
        {
            if (s_pending == null) return false;
            string lName = s_pending;
            AsyncOperation lOperation = s_operation;
            s_pending = null; s_operation = null;
            if (!s_builders.TryGetValue(lName ?? "", out Action lBuilder))
            {
                Debug.LogError("Scene '" + lName + "' couldn't be loaded because it has not been added to the build settings");
                return false;
            }
            EngineLoop.UnloadScene();
            s_active = lName;
            lBuilder();
            lOperation?.Complete();
            return true;
        }

        internal static void Reset() { s_pending = null; s_operation = null; s_active = ""; }
    }
}

namespace UnityEngine.UIElements { internal static class Namespace { } }
namespace Unity.Collections { internal static class Namespace { } }
