// Stand-in for the Universal Render Pipeline's volumes (UnityEngine.Rendering, UnityEngine.Rendering.Universal):
// a Volume's profile holds components (ColorAdjustments) whose parameters keep their values. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        [SerializeField] private VolumeProfile _profile;

        public VolumeProfile profile { get => _profile; set => _profile = value; }
    }

    public class VolumeProfile : ScriptableObject
    {
        [SerializeField] private List<VolumeComponent> _components = new List<VolumeComponent>();

        /// <summary>
        /// The overrides argument is ignored and a second component of the same type is still
        /// added, whereas URP sets every parameter's override state from it and throws on a
        /// duplicate.
        /// </summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            var component = CreateInstance<T>();
            _components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent => (component = _components.OfType<T>().FirstOrDefault()) != null;
    }

    public class VolumeComponent : ScriptableObject { }

    [Serializable]
    public class VolumeParameter<T>
    {
        [SerializeField] protected T m_Value;

        public VolumeParameter(T value) => m_Value = value;

        public virtual T value { get => m_Value; set => m_Value = value; }
    }

    [Serializable]
    public class ClampedFloatParameter : VolumeParameter<float>
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max) : base(value)
        {
            this.min = min;
            this.max = max;
        }

        public override float value { get => m_Value; set => m_Value = Mathf.Clamp(value, min, max); }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class ColorAdjustments : VolumeComponent
    {
        public ClampedFloatParameter saturation = new ClampedFloatParameter(0f, -100f, 100f);
    }
}
