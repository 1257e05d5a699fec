// Stand-in for UnityEngine.SceneManagement: scenes are built by builders that the host registers
// by name (stand-in only); a load builds the scene at the next frame with waking held back until
// the builder returns, then raises sceneLoaded; an unload destroys the scene's objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Queued loads and unloads run only when ProcessPending drains the queue, and each one
    /// finishes within that call, whereas Unity spreads an asynchronous load over later frames. A
    /// name with no registered builder only logs an error, and its operation is not completed.
    /// </summary>
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal SceneData Data;

        internal Scene(SceneData data) => Data = data;

        public string name => Data?.Name;
        public bool isLoaded => Data != null && Data.Loaded;
        public bool Equals(Scene other) => Data == other.Data;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => Data?.GetHashCode() ?? 0;
        public static bool operator ==(Scene a, Scene b) => a.Equals(b);
        public static bool operator !=(Scene a, Scene b) => !a.Equals(b);
    }

    internal sealed class SceneData
    {
        public string Name;
        public int BuildIndex;
        public bool Loaded;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, (int index, Action build)> _builders = new Dictionary<string, (int, Action)>();
        private static List<SceneData> _loaded = new List<SceneData>();
        private static List<Action> _pending = new List<Action>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        internal static Scene? Building { get; private set; }
        internal static Scene FirstLoaded => new Scene(_loaded.FirstOrDefault());

        internal static void Reset()
        {
            _builders.Clear();
            _loaded = new List<SceneData>();
            _pending = new List<Action>();
            sceneLoaded = null;
            sceneUnloaded = null;
            Building = null;
        }

        /// <summary>Stand-in only: the host registers the builder that makes a scene's objects.</summary>
        public static void RegisterScene(string name, Action build) => _builders[name] = (_builders.Count, build);

        public static Scene GetSceneByName(string name) => new Scene(_loaded.FirstOrDefault(s => s.Name == name));

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            _pending.Add(() => Load(name, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string name) => UnloadSceneAsync(GetSceneByName(name));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            _pending.Add(() =>
            {
                Unload(scene);
                op.Complete();
            });
            return op;
        }

        internal static void ProcessPending()
        {
            var pending = _pending.ToList();
            _pending.Clear();
            foreach (var action in pending) action();
        }

        private static void Load(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (!_builders.TryGetValue(name, out var builder))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in _loaded.ToList()) Unload(new Scene(s));
            }
            var scene = new Scene(new SceneData { Name = name, BuildIndex = builder.index, Loaded = true });
            _loaded.Add(scene.Data);
            Building = scene;
            Engine.HoldWake++;
            try
            {
                builder.build();
            }
            finally
            {
                Engine.HoldWake--;
                Building = null;
            }
            Engine.WakeScene(scene);
            op.Complete();
            sceneLoaded?.Invoke(scene, mode);
        }

        private static void Unload(Scene scene)
        {
            if (!scene.isLoaded) return;
            Engine.DestroyScene(scene);
            scene.Data.Loaded = false;
            _loaded.Remove(scene.Data);
            sceneUnloaded?.Invoke(scene);
        }
    }
}
