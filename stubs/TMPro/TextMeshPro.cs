// Stand-in for TextMeshPro's TMPro.TextMeshPro world-space text (text rendering package, not rebuilt).
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
