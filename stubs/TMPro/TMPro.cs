// Stands in for TextMesh Pro (TMPro): TMP_Text and TextMeshProUGUI hold their text and colour,
// TMP_InputField holds a value with its events, TMP_Dropdown holds options and the selected one.
// Nothing is rendered; the typed commands read and drive them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] float m_fontSize = 36;
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public float alpha
        {
            get => m_Color.a;
            set => m_Color.a = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] TMP_Text m_TextComponent;
        public ContentType contentType;
        public int characterLimit;
        public bool onFocusSelectAll = true;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent(), onSubmit = new SubmitEvent();
        public SelectionEvent onSelect = new SelectionEvent(), onDeselect = new SelectionEvent();

        public string text { get => m_Text; set => Set(value, true); }
        public void SetTextWithoutNotify(string value) => Set(value, false);
        void Set(string value, bool notify)
        {
            value ??= "";
            if (characterLimit > 0 && value.Length > characterLimit)
                value = value.Substring(0, characterLimit);
            if (value == m_Text)
                return;
            m_Text = value;
            if (m_TextComponent)
                m_TextComponent.text = value;
            if (notify)
                onValueChanged.Invoke(value);
        }

        /// <summary>Created on demand: a "Placeholder" child with a text, as the engine's input field holds it.</summary>
        public Graphic placeholder { get => m_Placeholder ? m_Placeholder : m_Placeholder = Child("Placeholder"); set => m_Placeholder = value; }
        public TMP_Text textComponent { get => m_TextComponent ? m_TextComponent : m_TextComponent = Child("Text"); set => m_TextComponent = value; }
        TMP_Text Child(string childName)
        {
            var go = new GameObject(childName);
            go.transform.SetParent(transform, false);
            return go.AddComponent<TextMeshProUGUI>();
        }

        public bool isFocused { get; private set; }
        public override void Select() => ActivateInputField();
        public void ActivateInputField()
        {
            if (isFocused)
                return;
            isFocused = true;
            onSelect.Invoke(m_Text);
        }
        public void DeactivateInputField()
        {
            if (!isFocused)
                return;
            isFocused = false;
            onDeselect.Invoke(m_Text);
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] TMP_Text m_CaptionText;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);
        void Set(int input, bool notify)
        {
            if (input == m_Value || m_Options.Count == 0)
                return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (notify)
                onValueChanged.Invoke(m_Value);
        }
        public void AddOptions(List<string> texts) { m_Options.AddRange(texts.Select(t => new OptionData(t))); RefreshShownValue(); }
        public void AddOptions(List<OptionData> data) { m_Options.AddRange(data); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void RefreshShownValue()
        {
            if (m_CaptionText)
                m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : "";
        }
        public TMP_Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
    }
}
