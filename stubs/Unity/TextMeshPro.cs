// Stand-in for TextMeshPro (TMPro): texts keep their string and colour; the input field sets its
// text and raises onValueChanged when the text changes.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Texts and the input field keep only their values; unlike TextMeshPro, nothing is meshed,
    /// laid out or drawn.
    /// </summary>
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";

        public virtual string text { get => _text; set => _text = value ?? ""; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string _text = "";
        [SerializeField] private OnChangeEvent _onValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged { get => _onValueChanged; set => _onValueChanged = value; }
        public bool isFocused { get; private set; }

        public string text
        {
            get => _text;
            set
            {
                value ??= "";
                if (_text == value) return;
                _text = value;
                _onValueChanged.Invoke(value);
            }
        }

        public void ActivateInputField() => isFocused = true;
    }
}
