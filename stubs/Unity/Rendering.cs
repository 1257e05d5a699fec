// Stand-in for Unity's rendering and 2D physics parts the scripts touch: Renderer, SpriteRenderer,
// MeshRenderer, Material (named floats), Camera (orthographic mapping between world and screen),
// ParticleSystem (playing or not), Collider2D, BoxCollider2D and EdgeCollider2D (ClosestPoint on
// the shape in world space). Nothing is drawn and nothing collides: values are kept to be read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool _enabled = true;

        public bool enabled { get => _enabled; set => _enabled = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite _sprite;

        public Sprite sprite { get => _sprite; set => _sprite = value; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => _floats[name] = value;
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float _orthographicSize = 5f;

        public float orthographicSize { get => _orthographicSize; set => _orthographicSize = value; }

        /// <summary>The first active, enabled camera tagged MainCamera, else the first active, enabled camera.</summary>
        public static Camera main
        {
            get
            {
                var cameras = FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
                return cameras.FirstOrDefault(c => c.tag == "MainCamera") ?? cameras.FirstOrDefault();
            }
        }

        private float HalfWidth => _orthographicSize * Screen.width / Screen.height;

        /// <summary>Orthographic: the camera's view (2 × orthographicSize high) maps onto the screen's pixels.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x) / HalfWidth * Screen.width / 2f + Screen.width / 2f,
                (position.y - c.y) / _orthographicSize * Screen.height / 2f + Screen.height / 2f, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - Screen.width / 2f) / (Screen.width / 2f) * HalfWidth + c.x,
                (position.y - Screen.height / 2f) / (Screen.height / 2f) * _orthographicSize + c.y, position.z + c.z);
        }
    }

    public class ParticleSystem : Component
    {
        private bool _playing;

        public bool isPlaying => _playing && gameObject.activeInHierarchy;

        public void Play() => _playing = true;
        public void Stop() => _playing = false;
    }

    public class Collider2D : Behaviour
    {
        /// <summary>The point of the collider nearest to position (world space); a plain Collider2D is its transform's position.</summary>
        public virtual Vector2 ClosestPoint(Vector2 position) => transform.position;

        internal Vector2 ToWorld(Vector2 local)
        {
            var scale = transform.lossyScale;
            var p = transform.position;
            return new Vector2(local.x * scale.x + p.x, local.y * scale.y + p.y);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 _size = Vector2.one;

        public Vector2 size { get => _size; set => _size = value; }

        public override Vector2 ClosestPoint(Vector2 position)
        {
            Vector2 min = ToWorld(-_size / 2f), max = ToWorld(_size / 2f);
            return new Vector2(Mathf.Clamp(position.x, Mathf.Min(min.x, max.x), Mathf.Max(min.x, max.x)),
                Mathf.Clamp(position.y, Mathf.Min(min.y, max.y), Mathf.Max(min.y, max.y)));
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] _points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        /// <summary>The polyline's points, local to the transform (scaled by it, then moved by its position).</summary>
        public Vector2[] points { get => _points.ToArray(); set => _points = value.ToArray(); }

        /// <summary>The nearest point on the polyline.</summary>
        public override Vector2 ClosestPoint(Vector2 position)
        {
            var world = _points.Select(ToWorld).ToArray();
            if (world.Length == 0) return base.ClosestPoint(position);
            var best = world[0];
            for (int i = 0; i + 1 < world.Length; i++)
            {
                Vector2 a = world[i], ab = world[i + 1] - a;
                float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(position - a, ab) / ab.sqrMagnitude) : 0f;
                var q = a + ab * t;
                if ((q - position).sqrMagnitude < (best - position).sqrMagnitude) best = q;
            }
            return best;
        }
    }
}
