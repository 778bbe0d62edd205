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
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float alpha
        {
            get => m_Color.a;
            set => m_Color.a = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Graphic m_Placeholder;
        public bool onFocusSelectAll = true;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>(), onEndEdit = new UnityEvent<string>();

        public string text { get => m_Text; set => Set(value, true); }
        public void SetTextWithoutNotify(string value) => Set(value, false);
        void Set(string value, bool notify)
        {
            value ??= "";
            if (value == m_Text)
                return;
            m_Text = value;
            if (notify)
                onValueChanged.Invoke(value);
        }

        /// <summary>Created on demand: a "Placeholder" child with a text, as the engine's input field holds it.</summary>
        public Graphic placeholder
        {
            get
            {
                if (!m_Placeholder)
                {
                    var go = new GameObject("Placeholder");
                    go.transform.SetParent(transform, false);
                    m_Placeholder = go.AddComponent<TextMeshProUGUI>();
                }
                return m_Placeholder;
            }
            set => m_Placeholder = value;
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);
        void Set(int input, bool notify)
        {
            if (input == m_Value || m_Options.Count == 0)
                return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            if (notify)
                onValueChanged.Invoke(m_Value);
        }
        public void AddOptions(List<string> texts) => m_Options.AddRange(texts.Select(t => new OptionData(t)));
        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }
        /// <summary>No caption is drawn: 'show' prints the options with the selected one.</summary>
        public void RefreshShownValue() { }
    }
}
