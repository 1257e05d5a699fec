// Stand-in for Unity's player loop: life cycle calls in Unity's order, coroutines, the frame
// (one frame is 0.02 s), destruction at the end of the frame, application focus and quit.
// Engine is stand-in only: the host (example/, tests) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        internal static int HoldWake;
        private static List<GameObject> _objects = new List<GameObject>();
        private static List<Coroutine> _coroutines = new List<Coroutine>();
        private static List<MonoBehaviour> _startQueue = new List<MonoBehaviour>();
        private static List<Object> _destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static float _fixedAccumulator;
        private static bool _inEndOfFrame;

        /// <summary>Raised once a frame after the coroutines (tweens advance here).</summary>
        public static event Action Ticked;

        public static bool QuitRequested { get; internal set; }

        /// <summary>A fresh engine: no objects, scenes, time or input (one per test).</summary>
        public static void Reset()
        {
            _objects = new List<GameObject>();
            _coroutines = new List<Coroutine>();
            _startQueue = new List<MonoBehaviour>();
            _destroyQueue = new List<Object>();
            HoldWake = 0;
            _fixedAccumulator = 0;
            QuitRequested = false;
            Ticked = null;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            AudioListener.pause = false;
        }

        internal static void Register(GameObject go) => _objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects() => _objects.Where(go => !go._destroyed && !go.IsPrefab).ToList();

        internal static Scene SceneForNewObject() => SceneManager.Building ?? SceneManager.FirstLoaded;

        internal static void Move(GameObject go, Scene scene)
        {
            foreach (var t in go.transform.Hierarchy()) t.gameObject._scene = scene;
        }

        private static int Order(MonoBehaviour mb) =>
            mb.GetType().GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;

        private static IEnumerable<MonoBehaviour> Behaviours(IEnumerable<GameObject> roots) =>
            roots.SelectMany(r => r.transform.Hierarchy()).SelectMany(t => t.gameObject._components.OfType<MonoBehaviour>()).ToList();

        /// <summary>Brings the behaviours under these objects in line with their active state: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(params GameObject[] roots)
        {
            if (HoldWake > 0 || roots.Any(r => r == null || r.IsPrefab)) return;
            foreach (var mb in Behaviours(roots).OrderBy(Order))
            {
                if (mb._destroyed) continue;
                if (mb.gameObject.activeInHierarchy)
                {
                    if (!mb._awoken)
                    {
                        mb._awoken = true;
                        Call(mb, "Awake");
                    }
                    if (mb.enabled && !mb._onEnabled && mb.gameObject.activeInHierarchy && !mb._destroyed)
                    {
                        mb._onEnabled = true;
                        Call(mb, "OnEnable");
                        if (!mb._started) _startQueue.Add(mb);
                    }
                    else if (!mb.enabled && mb._onEnabled)
                    {
                        mb._onEnabled = false;
                        Call(mb, "OnDisable");
                    }
                }
                else if (mb._onEnabled)
                {
                    mb._onEnabled = false;
                    StopCoroutines(mb, null);
                    Call(mb, "OnDisable");
                }
                else
                {
                    StopCoroutines(mb, null);
                }
            }
        }

        internal static void WakeScene(Scene scene) => Refresh(_objects.Where(go => go._scene == scene && go.transform.parent == null && !go.IsPrefab && !go._destroyed).ToArray());

        internal static object Call(object target, string method, params object[] args)
        {
            var type = target.GetType();
            if (!_methods.TryGetValue((type, method), out var info))
            {
                for (var t = type; t != null && info == null; t = t.BaseType)
                {
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                }
                _methods[(type, method)] = info;
            }
            if (info == null) return null;
            try
            {
                return info.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj == null || obj._destroyQueued) return;
            obj._destroyQueued = true;
            _destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var all = go.transform.Hierarchy().Select(t => t.gameObject).ToList();
                    foreach (var mb in Behaviours(new[] { go }).Where(mb => !mb._destroyed)) EndBehaviour(mb);
                    foreach (var g in all)
                    {
                        foreach (var c in g._components) c._destroyed = true;
                        g._destroyed = true;
                    }
                    go.transform.parent?._children.Remove(go.transform);
                    _objects.RemoveAll(o => o._destroyed);
                    break;
                case MonoBehaviour mb:
                    EndBehaviour(mb);
                    mb._destroyed = true;
                    mb.gameObject._components.Remove(mb);
                    break;
                case Component c:
                    c._destroyed = true;
                    c.gameObject._components.Remove(c);
                    break;
                default:
                    Call(obj, "OnDestroy");
                    obj._destroyed = true;
                    break;
            }
        }

        private static void EndBehaviour(MonoBehaviour mb)
        {
            StopCoroutines(mb, null);
            if (mb._onEnabled)
            {
                mb._onEnabled = false;
                Call(mb, "OnDisable");
            }
            if (mb._awoken) Call(mb, "OnDestroy");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in _coroutines.Where(c => c.Owner == owner && (routine == null || c.Root == routine))) co.Stop();
        }

        private static void Step(Coroutine co)
        {
            co.Condition = null;
            while (!co.Done)
            {
                var top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.Stop();
                    return;
                }
                if (co.Done) return;
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) co.Stop();
                    continue;
                }
                if (Wait(co, top.Current)) return;
            }
        }

        /// <summary>Sets what the coroutine waits for; false when it goes on at once.</summary>
        private static bool Wait(Coroutine co, object yielded)
        {
            co.Phase = Coroutine.When.Update;
            co.MinFrame = Time.frameCount + 1;
            switch (yielded)
            {
                case WaitForSeconds w:
                    float until = Time.time + w.Seconds;
                    co.Condition = () => Time.time >= until - 1e-5f;
                    return true;
                case WaitForSecondsRealtime w:
                    float untilReal = Time.unscaledTime + w.Seconds;
                    co.Condition = () => Time.unscaledTime >= untilReal - 1e-5f;
                    return true;
                case WaitForFixedUpdate _:
                    co.Phase = Coroutine.When.Fixed;
                    return true;
                case WaitForEndOfFrame _:
                    co.Phase = Coroutine.When.EndOfFrame;
                    co.MinFrame = _inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                    return true;
                case CustomYieldInstruction c:
                    if (!c.keepWaiting) return false;
                    co.Condition = () => !c.keepWaiting;
                    return true;
                case IEnumerator nested:
                    co.Stack.Push(nested);
                    return false;
                case Coroutine other:
                    if (other.Done) return false;
                    co.Condition = () => other.Done;
                    return true;
                case AsyncOperation op:
                    if (op.isDone) return false;
                    co.Condition = () => op.isDone;
                    return true;
                default:
                    return true;
            }
        }

        private static void Resume(Coroutine.When phase)
        {
            foreach (var co in _coroutines.Where(c => c.Phase == phase).ToList())
            {
                if (co.Done || Time.frameCount < co.MinFrame) continue;
                if (co.Owner._destroyed || !co.Owner.gameObject.activeInHierarchy)
                {
                    co.Stop();
                    continue;
                }
                if (co.Condition == null || co.Condition()) Step(co);
            }
            _coroutines.RemoveAll(c => c.Done);
        }

        private static IEnumerable<MonoBehaviour> Running() =>
            SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go._components.OfType<MonoBehaviour>())
                .Where(mb => mb._started && mb.isActiveAndEnabled).OrderBy(Order).ToList();

        private static void RunStarts()
        {
            while (_startQueue.Count > 0)
            {
                var queue = _startQueue.OrderBy(Order).ToList();
                _startQueue.Clear();
                foreach (var mb in queue)
                {
                    if (mb._destroyed || mb._started || !mb.isActiveAndEnabled) continue;
                    mb._started = true;
                    if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
                }
            }
        }

        /// <summary>Runs one frame: scene loads, fixed step, Start, the host's input (as the event system's Update), Update, coroutines, tweens, LateUpdate, end of frame.</summary>
        public static void Frame(Action input = null)
        {
            Time.Advance();
            SceneManager.ProcessPending();
            _fixedAccumulator += Time.deltaTime;
            // At most one fixed step runs per frame, and it sends no FixedUpdate message: it only
            // resumes coroutines that yielded WaitForFixedUpdate. Unity runs as many fixed steps
            // as the elapsed time needs and calls FixedUpdate on each behaviour in every step. For
            // example, if deltaTime is twice fixedDeltaTime, the accumulator here gains one extra
            // step's worth each frame and never catches up.
            if (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Resume(Coroutine.When.Fixed);
            }
            RunStarts();
            try
            {
                input?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            foreach (var mb in Running()) Call(mb, "Update");
            Resume(Coroutine.When.Update);
            Ticked?.Invoke();
            foreach (var mb in Running()) Call(mb, "LateUpdate");
            _inEndOfFrame = true;
            Resume(Coroutine.When.EndOfFrame);
            _inEndOfFrame = false;
            EndOfFrame();
            Input.EndFrame();
        }

        internal static void EndOfFrame()
        {
            while (_destroyQueue.Count > 0)
            {
                var queue = _destroyQueue.ToList();
                _destroyQueue.Clear();
                foreach (var obj in queue) DestroyNow(obj);
            }
        }

        /// <summary>Runs frames for that much unscaled time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Focus(bool focus)
        {
            foreach (var mb in Running()) Call(mb, "OnApplicationFocus", focus);
        }

        /// <summary>Quits as the player does: OnApplicationQuit, then every object is destroyed.</summary>
        public static void Shutdown()
        {
            foreach (var mb in Running()) Call(mb, "OnApplicationQuit");
            foreach (var go in SceneObjects().Where(go => go.transform.parent == null).Reverse()) DestroyNow(go);
        }

        internal static void DestroyScene(Scene scene)
        {
            foreach (var go in SceneObjects().Where(go => go._scene == scene && go.transform.parent == null)) DestroyNow(go);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum When { Update, Fixed, EndOfFrame }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Root = routine;
            Stack.Push(routine);
        }

        internal MonoBehaviour Owner { get; }
        internal IEnumerator Root { get; }
        internal Stack<IEnumerator> Stack { get; } = new Stack<IEnumerator>();
        internal bool Done { get; private set; }
        internal When Phase;
        internal int MinFrame;
        internal Func<bool> Condition;

        internal void Stop() => Done = true;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSecondsRealtime(float time) => Seconds = time;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) => _predicate = predicate;
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) => _predicate = predicate;
        public override bool keepWaiting => _predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : 0f;
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
