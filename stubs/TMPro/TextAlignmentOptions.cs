// Stand-in for TextMeshPro's TMPro.TextAlignmentOptions (text rendering package, not rebuilt).
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Left, Center, Right
    }
}
