// Stand-in for TextMeshPro's TMPro.TextMeshProUGUI canvas text (text rendering package, not rebuilt).
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
