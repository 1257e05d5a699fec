// Stand-in for DOTween (DG.Tweening): tweens change their target's value over their duration on
// the frame loop (Engine.Ticked), with eases, loops (Restart, Yoyo, -1 for infinite), OnComplete,
// rewind by target, kill, punch (back to the start value at its end) and sequences. Only what
// the scripts call. A tween whose target (a Unity Object) is destroyed stops.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eases exist, where DOTween also has others such as OutBack, OutBounce and
    /// OutElastic.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object _target;
        internal float _duration;
        internal int _loops = 1;
        internal LoopType _loopType;
        internal Ease _ease = Ease.OutQuad;
        internal bool _unscaled;
        internal TweenCallback _onComplete;
        internal bool _playing = true;
        internal bool _killed;
        internal Sequence _sequence;
        private float _position;
        private bool _started;
        private int _loop;

        internal float FullDuration => _loops < 0 ? (_duration > 0 ? float.PositiveInfinity : 0f) : _duration * _loops;

        internal bool Alive()
        {
            if (!_killed && (_target is UnityEngine.Object o && o == null || _sequence != null && _sequence._killed)) _killed = true;
            return !_killed;
        }

        internal void Advance()
        {
            if (!_playing || _sequence != null) return;
            _position += _unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float full = FullDuration;
            bool done = _position >= full - 1e-5f;
            if (done) _position = full;
            Goto(_position);
            if (!done) return;
            Run(_onComplete);
            _killed = true;
        }

        /// <summary>Renders the tween at this time from its start (loops included).</summary>
        internal void Goto(float position)
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }
            int loop = 0;
            float local = _duration;
            if (_duration > 0)
            {
                loop = (int)(position / _duration);
                local = position - loop * _duration;
                if (_loops >= 0 && loop >= _loops)
                {
                    loop = _loops - 1;
                    local = _duration;
                }
            }
            if (loop != _loop)
            {
                OnLoop(Backwards(_loop), Backwards(loop));
                _loop = loop;
            }
            Render(Backwards(loop) ? _duration - local : local);
        }

        internal void Rewind()
        {
            _playing = false;
            if (!_started) return;
            _position = 0;
            _loop = 0;
            RenderStart();
        }

        private bool Backwards(int loop) => _loopType == LoopType.Yoyo && loop % 2 == 1;

        internal static void Run(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal virtual void Startup() { }
        internal virtual void OnLoop(bool wasBackwards, bool backwards) { }
        internal abstract void Render(float time);
        internal abstract void RenderStart();
    }

    public class Tweener : Tween
    {
        private readonly Func<Action<float>> _startup;
        private Action<float> _apply;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            _target = target;
            _duration = duration;
            _startup = startup;
        }

        internal override void Startup() => _apply = _startup();
        internal override void Render(float time) => _apply(DOTween.Evaluate(_ease, _duration > 0 ? time / _duration : 1f));
        internal override void RenderStart() => _apply(0f);
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();
        private float _lastTweenAt;
        private float _last = -1f;

        internal Sequence() => _ease = Ease.Linear;

        public Sequence Append(Tween t) => Insert(_duration, t);

        public Sequence Join(Tween t) => Insert(_lastTweenAt, t);

        public Sequence AppendCallback(TweenCallback callback)
        {
            _items.Add((_duration, null, callback));
            return this;
        }

        private Sequence Insert(float at, Tween t)
        {
            t._sequence = this;
            if (t._loops < 0) t._loops = 1;
            _lastTweenAt = at;
            _items.Add((at, t, null));
            _duration = Math.Max(_duration, at + t.FullDuration);
            return this;
        }

        internal override void OnLoop(bool wasBackwards, bool backwards)
        {
            Render(wasBackwards ? 0f : _duration);
            if (wasBackwards != backwards) return;
            RenderStart();
        }

        internal override void Render(float time)
        {
            float pos = _duration > 0 ? DOTween.Evaluate(_ease, time / _duration) * _duration : time;
            bool forward = pos >= _last;
            float from = Math.Min(pos, _last), to = Math.Max(pos, _last);
            var items = _items.OrderBy(i => i.at).ToList();
            if (!forward) items.Reverse();
            foreach (var (at, tween, callback) in items)
            {
                if (tween == null)
                {
                    if (forward ? _last < at && at <= pos : pos <= at && at < _last) Run(callback);
                    continue;
                }
                float end = at + tween.FullDuration;
                if (at > to || end < from || !tween.Alive()) continue;
                tween.Goto(Math.Clamp(pos - at, 0f, tween.FullDuration));
                if (forward && _last < end && end <= pos) Run(tween._onComplete);
            }
            _last = pos;
        }

        internal override void RenderStart()
        {
            foreach (var item in _items.Where(i => i.tween != null).Reverse()) item.tween.Goto(0f);
            _last = -1f;
        }
    }

    public static class DOTween
    {
        private static readonly TickList<Tween> _tweens = new TickList<Tween>(t => t.Advance(), t => t.Alive());

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T tween) where T : Tween
        {
            _tweens.Add(tween);
            return tween;
        }

        internal static Tweener To(object target, float duration, Func<Action<float>> startup) => Add(new Tweener(target, duration, startup));

        internal static IEnumerable<Tween> Of(object target) => _tweens.Items.Where(t => t._sequence == null && Equals(t._target, target));

        internal static float Evaluate(Ease ease, float t)
        {
            const float pi = (float)Math.PI;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * pi / 2f);
                case Ease.OutSine: return (float)Math.Sin(t * pi / 2f);
                case Ease.InOutSine: return -((float)Math.Cos(pi * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
                default: return 1f - (1f - t) * (1f - t); // OutQuad, DOTween's default
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t._ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t._loops = loops == 0 ? 1 : Math.Max(-1, loops);
            t._loopType = loopType;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t._unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onComplete = action;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t._playing = true;
            return t;
        }

        /// <summary>Stops the tween where it is; it is dropped at the next frame.</summary>
        public static void Kill(this Tween t) => t._killed = true;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, duration, () =>
            {
                var from = target.localScale;
                return t => target.localScale = Vector3.LerpUnclamped(from, endValue, t);
            });

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(target, duration, () =>
            {
                float from = target.localPosition.y;
                return t =>
                {
                    var p = target.localPosition;
                    float y = from + (endValue - from) * t;
                    target.localPosition = new Vector3(p.x, snapping ? (float)Math.Round(y) : y, p.z);
                };
            });

        /// <summary>Shakes the scale by punch, fading out; back to the start scale at the end.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            DOTween.To(target, duration, () =>
            {
                var from = target.localScale;
                return t =>
                {
                    float wave = (float)Math.Sin(t * Math.PI * Math.Max(1, vibrato));
                    if (wave < 0) wave *= Mathf.Clamp01(elasticity);
                    target.localScale = from + punch * (wave * (1f - t));
                };
            });

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.To(target, duration, () =>
            {
                float from = target.color.a;
                return t =>
                {
                    var c = target.color;
                    target.color = new Color(c.r, c.g, c.b, from + (endValue - from) * t);
                };
            });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(target, duration, () =>
            {
                float from = target.alpha;
                return t => target.alpha = from + (endValue - from) * t;
            });

        /// <summary>Rewinds (to their start values) and pauses the tweens of this target; returns how many.</summary>
        public static int DORewind(this Component target, bool includeDelay = true)
        {
            // includeDelay is never used, since these tweens have no delays, where DOTween uses it
            // to decide whether a delay is rewound too.
            var tweens = DOTween.Of(target).ToList();
            foreach (var t in tweens) t.Rewind();
            return tweens.Count;
        }
    }
}
