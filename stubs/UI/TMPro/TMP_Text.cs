// Stand-in for TMPro.TMP_Text and TextMeshProUGUI (TextMesh Pro package, not rebuilt). Nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private static readonly Regex Tags = new Regex("<[^>]*>");

        protected string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public float fontSize { get; set; } = 36f;

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
        }

        /// <summary>A plain estimate of the text's size: rich text tags left out, half a font size per character, 1.2 per line.</summary>
        public Vector2 GetRenderedValues(bool onlyVisibleCharacters)
        {
            string plain = Tags.Replace(m_text ?? string.Empty, string.Empty);
            if (plain.Length == 0)
            {
                return Vector2.zero;
            }
            string[] lines = plain.Split('\n');
            int longest = 0;
            foreach (var line in lines)
            {
                longest = Mathf.Max(longest, line.Length);
            }
            return new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize * 1.2f);
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
