// Stand-in for TMPro.TMP_Dropdown (TextMesh Pro package, not rebuilt). The player picks by setting value.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            private string m_Text;

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private TMP_Text m_CaptionText;

        private List<OptionData> m_Options = new List<OptionData>();

        private int m_Value;

        private DropdownEvent m_OnValueChanged = new DropdownEvent();

        /// <summary>Shows the chosen option's text (RefreshShownValue writes it).</summary>
        public TMP_Text captionText
        {
            get { return m_CaptionText; }
            set { m_CaptionText = value; RefreshShownValue(); }
        }

        public List<OptionData> options
        {
            get { return m_Options; }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public int value
        {
            get { return m_Value; }
            set { SetValue(value, true); }
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText == null)
            {
                return;
            }
            m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? string.Empty : string.Empty;
        }

        public void AddOptions(List<string> options)
        {
            foreach (var option in options)
            {
                m_Options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>Ignored without options or when unchanged; clamped to the options; fires onValueChanged.</summary>
        private void SetValue(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0)
            {
                return;
            }
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Value);
            }
        }
    }
}
