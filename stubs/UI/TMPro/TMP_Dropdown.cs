// Stand-in for TMPro.TMP_Dropdown (TextMesh Pro package, not rebuilt). The player picks by setting value.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; }
        }

        private TMP_Text m_CaptionText;

        private int m_Value;

        /// <summary>Shows the chosen option's text (RefreshShownValue writes it).</summary>
        public TMP_Text captionText
        {
            get { return m_CaptionText; }
            set { m_CaptionText = value; RefreshShownValue(); }
        }

        public List<OptionData> options { get; } = new List<OptionData>();

        public int value
        {
            get { return m_Value; }
            set { SetValue(value); }
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText == null)
            {
                return;
            }
            m_CaptionText.text = m_Value >= 0 && m_Value < options.Count ? options[m_Value].text ?? string.Empty : string.Empty;
        }

        public void AddOptions(List<string> options)
        {
            foreach (var option in options)
            {
                this.options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>Ignored without options or when unchanged; clamped to the options.</summary>
        private void SetValue(int input)
        {
            if (input == m_Value || options.Count == 0)
            {
                return;
            }
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            // Unlike TextMesh Pro's dropdown, no onValueChanged event is raised after a change
            // (the stub has no such event), so code listening for the player's pick is never
            // called.
            RefreshShownValue();
        }
    }
}
