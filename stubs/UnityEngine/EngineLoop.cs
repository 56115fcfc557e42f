// Stand-in for Unity's player loop: messages found by reflection, the component lifecycle, frames,
// coroutines, async continuations, destroys and scene loads. The host calls Frame once a frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_messages = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly FrameContext s_context = new FrameContext();
        static int s_phase, s_fixedSteps;

        /// <summary>Every root object of the world, in creation order.</summary>
        public static IReadOnlyList<GameObject> Roots => roots;

        /// <summary>Destroys everything, DontDestroyOnLoad objects included, and resets time and input.</summary>
        public static void Reset()
        {
            foreach (GameObject lRoot in roots.ToArray()) DestroyNow(lRoot);
            roots.Clear(); components.Clear(); s_coroutines.Clear(); s_destroyQueue.Clear();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            while (s_context.TryTake(out _)) { }
            SynchronizationContext.SetSynchronizationContext(s_context);
        }

        /// <summary>Runs one frame of pDeltaTime seconds of unscaled time.</summary>
        public static void Frame(float pDeltaTime)
        {
            SynchronizationContext.SetSynchronizationContext(s_context);
            Time.Advance(pDeltaTime);

            foreach (Component lComponent in components.ToArray())
                if (!lComponent._started && lComponent._awoken && CanRun(lComponent))
                {
                    lComponent._started = true;
                    Send(lComponent, "Start");
                }

            float lDelta = Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                s_fixedSteps++;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Component lComponent in components.ToArray())
                    if (lComponent._started && CanRun(lComponent)) Send(lComponent, "FixedUpdate");
                RunCoroutines(2);
            }
            Time.deltaTime = lDelta;

            Input.SendMouseDown();

            foreach (Component lComponent in components.ToArray())
                if (lComponent._started && CanRun(lComponent)) { Send(lComponent, "Update"); lComponent.Tick(); }
            foreach (Component lComponent in components.ToArray())
                if (lComponent._started && CanRun(lComponent)) Send(lComponent, "LateUpdate");

            // Coroutines in the normal phase (null, WaitForSeconds, nested routines and the like)
            // resume here, after LateUpdate. Unity resumes these after Update and before
            // LateUpdate.
            RunCoroutines(0);
            DrainContinuations();
            RunCoroutines(1);
            ProcessDestroys();
            if (SceneManager.ProcessPendingLoad()) ProcessDestroys();
            Input.EndFrame();
        }

        static bool CanRun(Component c) => !c._destroyed && c.IsEnabled && c.gameObject.activeInHierarchy && !s_destroyQueue.Contains(c.gameObject);

        static void DrainContinuations()
        {
            int lCount = s_context.Count;
            for (int i = 0; i < lCount && s_context.TryTake(out (SendOrPostCallback, object) lItem); i++)
            {
                try { lItem.Item1(lItem.Item2); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        #region Messages

        internal static MethodInfo FindMessage(Type pType, string pName, int pArgs)
        {
            if (s_messages.TryGetValue((pType, pName, pArgs), out MethodInfo lFound)) return lFound;
            for (Type lType = pType; lType != null && lType != typeof(Component); lType = lType.BaseType)
            {
                MethodInfo[] lMethods = lType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == pName).ToArray();
                if (lMethods.Length == 0) continue;
                lFound = lMethods.FirstOrDefault(m => m.GetParameters().Length == pArgs) ?? lMethods.FirstOrDefault(m => m.GetParameters().Length == 0);
                break;
            }
            s_messages[(pType, pName, pArgs)] = lFound;
            return lFound;
        }

        internal static void Send(Component pTarget, string pName, params object[] pArgs)
        {
            MethodInfo lMethod = FindMessage(pTarget.GetType(), pName, pArgs.Length);
            if (lMethod == null) return;
            try { lMethod.Invoke(pTarget, lMethod.GetParameters().Length == 0 ? null : pArgs); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        #endregion

        #region Lifecycle

        internal static void Wake(Component c)
        {
            if (c._destroyed) return;
            if (!c._awoken) { c._awoken = true; Send(c, "Awake"); }
            if (!c._destroyed && c.IsEnabled && !c._enabledCalled && c.gameObject.activeInHierarchy) { c._enabledCalled = true; Send(c, "OnEnable"); }
        }

        internal static void Activate(GameObject pObject)
        {
            foreach (Component lComponent in pObject._components.ToArray())
            {
                if (!pObject.activeInHierarchy) return;
                Wake(lComponent);
            }
            foreach (Transform lChild in pObject.transform._children.ToArray())
                if (lChild.gameObject._activeSelf && pObject.activeInHierarchy) Activate(lChild.gameObject);
        }

        internal static void Deactivate(GameObject pObject)
        {
            foreach (Component lComponent in pObject._components.ToArray())
            {
                if (lComponent._enabledCalled) { lComponent._enabledCalled = false; Send(lComponent, "OnDisable"); }
                if (lComponent is MonoBehaviour lBehaviour) StopCoroutines(lBehaviour);
            }
            foreach (Transform lChild in pObject.transform._children.ToArray())
                if (lChild.gameObject._activeSelf) Deactivate(lChild.gameObject);
        }

        internal static void SetEnabledState(Behaviour pBehaviour, bool pEnabled)
        {
            if (pEnabled) Wake(pBehaviour);
            else if (pBehaviour._enabledCalled) { pBehaviour._enabledCalled = false; Send(pBehaviour, "OnDisable"); }
        }

        internal static void QueueDestroy(Object pObject)
        {
            if (pObject is null || pObject._destroyed || s_destroyQueue.Contains(pObject)) return;
            s_destroyQueue.Add(pObject);
        }

        internal static void ProcessDestroys()
        {
            while (s_destroyQueue.Count > 0)
            {
                Object[] lBatch = s_destroyQueue.ToArray();
                foreach (Object lObject in lBatch) DestroyNow(lObject);
                s_destroyQueue.RemoveAll(o => lBatch.Contains(o));
            }
        }

        internal static void DestroyNow(Object pObject)
        {
            if (pObject is null || pObject._destroyed) return;
            if (pObject is GameObject lObject)
            {
                if (lObject.activeInHierarchy) Deactivate(lObject);
                List<GameObject> lAll = new List<GameObject>();
                Flatten(lObject, lAll);
                foreach (GameObject lPart in lAll)
                    foreach (Component lComponent in lPart._components.ToArray())
                        if (lComponent._awoken && !lComponent._destroyed) Send(lComponent, "OnDestroy");
                if (lObject.transform._parent != null) lObject.transform._parent._children.Remove(lObject.transform);
                roots.Remove(lObject);
                foreach (GameObject lPart in lAll)
                {
                    foreach (Component lComponent in lPart._components) { lComponent._destroyed = true; components.Remove(lComponent); }
                    lPart._destroyed = true;
                }
            }
            else if (pObject is Component lComponent)
            {
                // In this stub, destroying a Transform destroys its whole GameObject. Unity
                // refuses and logs an error that the Transform can't be destroyed.
                if (lComponent is Transform) { DestroyNow(lComponent.gameObject); return; }
                if (lComponent._enabledCalled) { lComponent._enabledCalled = false; Send(lComponent, "OnDisable"); }
                if (lComponent is MonoBehaviour lBehaviour) StopCoroutines(lBehaviour);
                if (lComponent._awoken) Send(lComponent, "OnDestroy");
                lComponent._destroyed = true;
                lComponent.gameObject._components.Remove(lComponent);
                components.Remove(lComponent);
            }
            else pObject._destroyed = true;
        }

        static void Flatten(GameObject pObject, List<GameObject> pAll)
        {
            pAll.Add(pObject);
            foreach (Transform lChild in pObject.transform._children) Flatten(lChild.gameObject, pAll);
        }

        /// <summary>Destroys every root object not marked DontDestroyOnLoad (a scene change).</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject lRoot in roots.ToArray())
                if (!lRoot._dontDestroy) DestroyNow(lRoot);
        }

        /// <summary>Sends OnApplicationQuit to every object, as Application.Quit does.</summary>
        internal static void SendQuit()
        {
            foreach (Component lComponent in components.ToArray())
                if (!lComponent._destroyed && lComponent._awoken) Send(lComponent, "OnApplicationQuit");
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour pOwner, IEnumerator pRoutine)
        {
            if (pRoutine == null) return null;
            if (!pOwner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + pOwner.name + "' is inactive!");
                return null;
            }
            Coroutine lCoroutine = new Coroutine { owner = pOwner, routine = pRoutine };
            s_coroutines.Add(lCoroutine);
            Step(lCoroutine);
            return lCoroutine;
        }

        internal static void StopCoroutines(MonoBehaviour pOwner)
        {
            foreach (Coroutine lCoroutine in s_coroutines)
                if (lCoroutine.owner == (object)pOwner) lCoroutine.stopped = true;
        }

        // Runs one step; then decides what the coroutine waits for.
        static void Step(Coroutine c)
        {
            c.phase = -1;
            try
            {
                if (c.stopped || !c.routine.MoveNext()) { Finish(c); return; }
            }
            catch (Exception e) { Debug.LogException(e); Finish(c); return; }
            object lYield = c.routine.Current;
            c.phase = 0;
            c.after = Time.frameCount;
            c.until = null;
            switch (lYield)
            {
                case WaitForSeconds w: { float lEnd = Time.time + w.m_Seconds; c.until = () => Time.time >= lEnd - 1e-5f; break; }
                case WaitForSecondsRealtime w: { float lEnd = Time.unscaledTime + w.waitTime; c.until = () => Time.unscaledTime >= lEnd - 1e-5f; break; }
                case WaitForEndOfFrame _: c.phase = 1; c.after = s_phase >= 1 ? Time.frameCount : Time.frameCount - 1; break;
                case WaitForFixedUpdate _: c.phase = 2; c.after = s_fixedSteps; break;
                case Coroutine other: c.until = () => other.done; c.after = -1; break;
                case IEnumerator nested: { Coroutine other = StartCoroutine(c.owner, nested); c.until = () => other == null || other.done; c.after = -1; break; }
                case AsyncOperation op: c.until = () => op.isDone; break;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            s_coroutines.Remove(c);
        }

        static void RunCoroutines(int pPhase)
        {
            s_phase = pPhase;
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.done || c.phase == -1) continue;
                if (c.stopped || !c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (c.phase != pPhase) continue;
                if (c.until != null ? c.until() : (pPhase == 2 ? s_fixedSteps : Time.frameCount) > c.after) Step(c);
            }
            s_phase = 0;
        }

        #endregion

        sealed class FrameContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> _queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public int Count => _queue.Count;
            public bool TryTake(out (SendOrPostCallback, object) pItem) => _queue.TryDequeue(out pItem);
            public override void Post(SendOrPostCallback d, object state) => _queue.Enqueue((d, state));
            /// <summary>
            /// Send always runs the callback at once on the calling thread. Unity's context does
            /// that only on the main thread; from another thread it queues the callback for the
            /// main thread and waits.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, stopped;
        internal int phase, after;
        internal Func<bool> until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float pDelta)
        {
            frameCount++;
            unscaledDeltaTime = pDelta;
            unscaledTime += pDelta;
            // No cap is applied to the step. Unity limits deltaTime with Time.maximumDeltaTime (a
            // third of a second by default), which also bounds how many fixed steps one long frame
            // runs.
            deltaTime = pDelta * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = fixedTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
