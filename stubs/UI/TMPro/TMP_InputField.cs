// Stand-in for TMPro.TMP_InputField (TextMesh Pro package, not rebuilt). The player types by setting text.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private TMP_Text m_TextComponent;

        private Graphic m_Placeholder;

        private int m_CharacterLimit;

        private string m_Text = string.Empty;

        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public TMP_Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; UpdateLabel(); }
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        protected virtual void OnEnable()
        {
            UpdateLabel();
        }

        /// <summary>Cut to characterLimit; fires onValueChanged when the text changes.</summary>
        protected virtual void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }
            if (value == m_Text)
            {
                return;
            }
            m_Text = value;
            UpdateLabel();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>The text component shows the text; the placeholder shows while the text is empty.</summary>
        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text;
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
        }
    }
}
