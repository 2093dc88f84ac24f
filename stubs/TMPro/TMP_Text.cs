// Stand-in for TextMeshPro's TMPro.TMP_Text text base (text rendering package, not rebuilt).
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.Left;

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }
}
