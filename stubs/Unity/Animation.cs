// Stand-in for Unity's animation: Animator (parameters bool, float, int and trigger kept; the
// current state's normalizedTime grows by one per second of scaled time), AnimationClip (a length),
// RuntimeAnimatorController, and AnimatorController, a plain controller (stand-in only) that the host
// builds: named states entered when a condition on the parameters holds. Animators advance once a
// frame on Engine.Ticked (after Update and coroutines, before LateUpdate, as Unity's animation step).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>The clip's length in seconds (settable in the stand-in).</summary>
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Stand-in only: states by name, a default state (the first added unless set) and transitions tried in order, any-state ones first.</summary>
    public class AnimatorController : RuntimeAnimatorController
    {
        internal readonly List<string> States = new List<string>();
        internal readonly List<(string from, string to, Func<Animator, bool> condition)> Transitions = new List<(string, string, Func<Animator, bool>)>();
        private string _defaultState;

        public AnimatorController(string name = "Controller") => this.name = name;

        public string defaultState
        {
            get => _defaultState ?? States.FirstOrDefault();
            set => AddState(_defaultState = value);
        }

        public AnimatorController AddState(string state)
        {
            if (!States.Contains(state)) States.Add(state);
            return this;
        }

        /// <summary>From `from` (null: any state other than `to`) to `to` when the condition holds; triggers the condition reads are consumed when it is taken.</summary>
        public AnimatorController AddTransition(string from, string to, Func<Animator, bool> condition)
        {
            if (from != null) AddState(from);
            AddState(to);
            Transitions.Add((from, to, condition));
            return this;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            _name = name;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        public bool IsName(string name) => _name != null && (name == _name || name == "Base Layer." + _name);
    }

    public class Animator : Behaviour
    {
        private static readonly TickList<Animator> _animators = new TickList<Animator>(a => a.Tick(), a => !a._destroyed);

        [SerializeField] private RuntimeAnimatorController _controller;
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly HashSet<int> _triggers = new HashSet<int>();
        private HashSet<int> _read;
        private string _state;
        private double _time;

        public Animator() => _animators.Add(this);

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => _controller;
            set
            {
                _controller = value;
                _state = null;
                _time = 0;
            }
        }

        /// <summary>Stand-in only: the current state's name (null without a controller).</summary>
        public string currentState => _state ??= (_controller as AnimatorController)?.defaultState;

        /// <summary>Stable hash of the name (FNV-1a over its UTF-8 bytes).</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                hash = (hash ^ b) * 16777619;
            }
            return unchecked((int)hash);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(currentState, (float)Math.Round(_time, 5));

        public void SetBool(int id, bool value) => _bools[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetFloat(int id, float value) => _floats[id] = value;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetInteger(int id, int value) => _ints[id] = value;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetTrigger(int id) => _triggers.Add(id);
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => _triggers.Remove(id);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public float GetFloat(int id) => _floats.TryGetValue(id, out var v) ? v : 0f;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public int GetInteger(int id) => _ints.TryGetValue(id, out var v) ? v : 0;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public bool GetBool(string name) => GetBool(StringToHash(name));

        /// <summary>A bool's value, or whether a trigger is set.</summary>
        public bool GetBool(int id)
        {
            if (!_triggers.Contains(id)) return _bools.TryGetValue(id, out var v) && v;
            _read?.Add(id);
            return true;
        }

        private void Tick()
        {
            if (!isActiveAndEnabled) return;
            _time += Time.deltaTime;
            if (!(_controller is AnimatorController controller) || currentState == null) return;
            foreach (var (from, to, condition) in controller.Transitions.Where(t => t.from == null).Concat(controller.Transitions.Where(t => t.from != null)))
            {
                if (from == null ? to == _state : from != _state) continue;
                _read = new HashSet<int>();
                try
                {
                    if (!condition(this)) continue;
                    _triggers.ExceptWith(_read);
                    _state = to;
                    _time = 0;
                    return;
                }
                finally
                {
                    _read = null;
                }
            }
        }
    }
}
