// Stand-in helper (no Unity counterpart) for the engine-side parts that advance once a frame on
// Engine.Ticked: tweens (Tweens.cs), animators (Animation.cs), audio sources (Audio.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Items advanced once a frame on Engine.Ticked; forgets them when the engine is reset (the frame count goes back).</summary>
    internal sealed class TickList<T> where T : class
    {
        private readonly Action<T> _tick;
        private readonly Func<T, bool> _alive;
        private List<T> _items = new List<T>();
        private int _frame;

        internal TickList(Action<T> tick, Func<T, bool> alive)
        {
            _tick = tick;
            _alive = alive;
        }

        internal IEnumerable<T> Items
        {
            get
            {
                CheckReset();
                return _items.Where(_alive).ToList();
            }
        }

        internal void Add(T item)
        {
            CheckReset();
            _items.Add(item);
            Engine.Ticked -= Tick;
            Engine.Ticked += Tick;
        }

        private void CheckReset()
        {
            if (Time.frameCount < _frame) _items = new List<T>();
            _frame = Time.frameCount;
        }

        private void Tick()
        {
            CheckReset();
            _items.RemoveAll(i => !_alive(i));
            foreach (var item in _items.ToList())
            {
                if (!_alive(item)) continue;
                try
                {
                    _tick(item);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
