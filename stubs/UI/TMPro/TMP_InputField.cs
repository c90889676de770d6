// Stand-in for TMPro.TMP_InputField (TextMesh Pro package, not rebuilt). The player types by setting text.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        private TMP_Text m_TextComponent;

        private Graphic m_Placeholder;

        private string m_Text = string.Empty;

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
            set
            {
                value = value ?? string.Empty;
                if (value == m_Text)
                {
                    return;
                }
                m_Text = value;
                UpdateLabel();
            }
        }

        protected virtual void OnEnable()
        {
            UpdateLabel();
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
