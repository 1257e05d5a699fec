// Stand-in for Unity's UI: UnityEngine.Events (UnityEvent with persistent calls that Instantiate
// re-targets), UnityEngine.EventSystems (pointer events sent to the nearest handler up from the
// target), UnityEngine.UI (Graphic, Image, Text, Selectable, Button, Toggle, ToggleGroup, Slider,
// ScrollRect, LayoutRebuilder), Canvas and CanvasGroup. No layout or rendering: values are kept.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// UI state is kept as plain values, calls are routed by reflection, and events are sent by
    /// walking up the hierarchy, but nothing is laid out or drawn. Unlike Unity, no canvas or
    /// layout rebuild happens, selectables show no transitions, and a scroll position moves no
    /// content.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A call set in the editor: a method of a Unity object, with an optional fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        [SerializeField] private Object _target;
        [SerializeField] private string _methodName;
        [SerializeField] private bool _hasArgument;
        [SerializeField] private int _intArgument;
        [SerializeField] private float _floatArgument;
        [SerializeField] private string _stringArgument;
        [SerializeField] private bool _boolArgument;
        [SerializeField] private Object _objectArgument;

        internal PersistentCall(Object target, string methodName, object argument)
        {
            _target = target;
            _methodName = methodName;
            _hasArgument = argument != null;
            switch (argument)
            {
                case int i: _intArgument = i; break;
                case float f: _floatArgument = f; break;
                case string s: _stringArgument = s; break;
                case bool b: _boolArgument = b; break;
                case Object o: _objectArgument = o; break;
            }
        }

        private PersistentCall() { }

        internal void Invoke(object[] eventArgs)
        {
            if (_target == null) return;
            var method = _target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
                .Where(m => m.Name == _methodName).ToList();
            object[] args;
            System.Reflection.MethodInfo info;
            if (_hasArgument)
            {
                info = method.First(m => m.GetParameters().Length == 1);
                var type = info.GetParameters()[0].ParameterType;
                args = new[] { type == typeof(int) ? _intArgument : type == typeof(float) ? _floatArgument : type == typeof(string) ? _stringArgument : type == typeof(bool) ? (object)_boolArgument : _objectArgument };
            }
            else
            {
                info = method.FirstOrDefault(m => m.GetParameters().Length == eventArgs.Length) ?? method.First(m => m.GetParameters().Length == 0);
                args = info.GetParameters().Length == 0 ? Array.Empty<object>() : eventArgs;
            }
            try
            {
                info.Invoke(info.IsStatic ? null : _target, args);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        /// <summary>Stand-in only: wires a method of a Unity object as the editor does; Instantiate re-targets it to the copy.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            _persistentCalls.Add(new PersistentCall(target, methodName, argument));

        protected void InvokePersistent(params object[] args)
        {
            foreach (var call in _persistentCalls.ToList()) call.Invoke(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private Action _calls;
        public void AddListener(UnityAction call) => _calls += call.Invoke;
        public void RemoveListener(UnityAction call) => _calls -= call.Invoke;
        public void RemoveAllListeners() => _calls = null;

        public void Invoke()
        {
            InvokePersistent();
            _calls?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _calls.Remove(call);
        public void RemoveAllListeners() => _calls.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (var call in _calls.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class PointerEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        private void OnEnable() => current = this;

        /// <summary>Stand-in only: sends a pointer event as Unity's event system does, to the nearest object up from the target that handles it.</summary>
        public static GameObject Send<T>(GameObject target, Action<T, PointerEventData> call, PointerEventData data) where T : IEventSystemHandler
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var handler in handlers)
                {
                    try
                    {
                        call(handler, data);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return t.gameObject;
            }
            return null;
        }

        public static void PointerDown(GameObject target, PointerEventData data) => data.pointerPress = Send<IPointerDownHandler>(target, (h, d) => h.OnPointerDown(d), data);
        public static void PointerUp(GameObject target, PointerEventData data) => Send<IPointerUpHandler>(target, (h, d) => h.OnPointerUp(d), data);
        public static void PointerClick(GameObject target, PointerEventData data) => Send<IPointerClickHandler>(target, (h, d) => h.OnPointerClick(d), data);
        public static void PointerEnter(GameObject target, PointerEventData data) => Send<IPointerEnterHandler>(target, (h, d) => h.OnPointerEnter(d), data);
        public static void PointerExit(GameObject target, PointerEventData data) => Send<IPointerExitHandler>(target, (h, d) => h.OnPointerExit(d), data);
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>
        /// This does nothing here, whereas Unity's call brings every canvas's pending layout and
        /// graphic updates up to date at once.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float _alpha = 1f;
        [SerializeField] private bool _blocksRaycasts = true;
        [SerializeField] private bool _interactable = true;
        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
        public bool blocksRaycasts { get => _blocksRaycasts; set => _blocksRaycasts = value; }
        public bool interactable { get => _interactable; set => _interactable = value; }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private bool _raycastTarget = true;

        public virtual Color color { get => _color; set => _color = value; }
        public bool raycastTarget { get => _raycastTarget; set => _raycastTarget = value; }
        public RectTransform rectTransform => (RectTransform)transform;

        /// <summary>
        /// This sets the alpha of color at once and ignores duration; Unity instead fades the
        /// graphic's CanvasRenderer alpha over the duration and leaves color as it is.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;
        [SerializeField] private Type _type;

        public Sprite sprite { get => _sprite; set => _sprite = value; }
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
        public Type type { get => _type; set => _type = value; }
        public float alphaHitTestMinimumThreshold { get; set; }

        public override void SetNativeSize()
        {
            if (_sprite != null) rectTransform.sizeDelta = _sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture _texture;
        public Texture texture { get => _texture; set => _texture = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private bool _interactable = true;
        [SerializeField] private Graphic _targetGraphic;
        [SerializeField] private Sprite _highlightedSprite;
        [SerializeField] private Sprite _pressedSprite;
        [SerializeField] private Sprite _selectedSprite;
        [SerializeField] private Sprite _disabledSprite;

        public bool interactable { get => _interactable; set => _interactable = value; }
        public Image image { get => _targetGraphic as Image ?? GetComponent<Image>(); set => _targetGraphic = value; }

        public SpriteState spriteState
        {
            get => new SpriteState { highlightedSprite = _highlightedSprite, pressedSprite = _pressedSprite, selectedSprite = _selectedSprite, disabledSprite = _disabledSprite };
            set
            {
                _highlightedSprite = value.highlightedSprite;
                _pressedSprite = value.pressedSprite;
                _selectedSprite = value.selectedSprite;
                _disabledSprite = value.disabledSprite;
            }
        }

        public bool IsInteractable() => _interactable && GetComponentsInParent<CanvasGroup>().All(g => g.interactable);

        /// <summary>
        /// These pointer handlers are empty here, so pressing or hovering changes no state and
        /// shows none of the colour or sprite transitions that Unity's Selectable plays.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        /// <summary>
        /// Selecting does nothing here; in Unity it makes this object the event system's selected
        /// object.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => _onClick; set => _onClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) _onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool _isOn;
        [SerializeField] private ToggleGroup _group;
        [SerializeField] private Graphic _graphic;
        [SerializeField] private ToggleEvent _onValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get => _onValueChanged; set => _onValueChanged = value; }
        public Graphic graphic { get => _graphic; set => _graphic = value; }

        public ToggleGroup group
        {
            get => _group;
            set
            {
                _group?.UnregisterToggle(this);
                _group = value;
                if (isActiveAndEnabled) _group?.RegisterToggle(this);
            }
        }

        public bool isOn
        {
            get => _isOn;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void Set(bool value, bool notify)
        {
            if (_isOn == value) return;
            if (_group != null && _group.isActiveAndEnabled && isActiveAndEnabled)
            {
                if (_isOn && !value && !_group.allowSwitchOff && !_group.AnyOtherOn(this)) return;
                _isOn = value;
                if (value) _group.NotifyToggleOn(this, notify);
            }
            else
            {
                _isOn = value;
            }
            // This enables or disables the check graphic; Unity instead changes that graphic's
            // alpha and leaves it enabled.
            if (_graphic != null) _graphic.enabled = _isOn;
            if (notify) _onValueChanged.Invoke(_isOn);
        }

        private void OnEnable() => _group?.RegisterToggle(this);
        private void OnDisable() => _group?.UnregisterToggle(this);

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool _allowSwitchOff;
        private readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get => _allowSwitchOff; set => _allowSwitchOff = value; }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle)) _toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle) => _toggles.Remove(toggle);

        internal bool AnyOtherOn(Toggle toggle) => _toggles.Any(t => t != toggle && t.isOn);

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var other in _toggles.Where(t => t != toggle && t.isOn).ToList())
            {
                if (sendCallback) other.isOn = false;
                else other.SetIsOnWithoutNotify(false);
            }
        }

        public IEnumerable<Toggle> ActiveToggles() => _toggles.Where(t => t.isOn);
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1f;
        [SerializeField] private float _value;
        [SerializeField] private SliderEvent _onValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => _onValueChanged; set => _onValueChanged = value; }
        public float minValue { get => _minValue; set => _minValue = value; }
        public float maxValue { get => _maxValue; set => _maxValue = value; }

        public float value
        {
            get => _value;
            set => Set(value, true);
        }


        private void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, _minValue, _maxValue);
            if (v == _value) return;
            _value = v;
            if (notify) _onValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform _content;
        [SerializeField] private Scrollbar _verticalScrollbar;
        public RectTransform content { get => _content; set => _content = value; }
        public Scrollbar verticalScrollbar { get => _verticalScrollbar; set => _verticalScrollbar = value; }
        /// <summary>
        /// This is a plain value here: setting it moves no content and reading it does not reflect
        /// where the content is, unlike Unity.
        /// </summary>
        public float verticalNormalizedPosition { get; set; } = 1f;
        public void Rebuild(CanvasUpdate executing) { }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] private float _value;
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// This does nothing here; Unity recalculates the layout under layoutRoot immediately.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
