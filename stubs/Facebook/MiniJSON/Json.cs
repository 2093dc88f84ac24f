// Stand-in for the Facebook SDK's Facebook.MiniJSON namespace (only imported by src).
namespace Facebook.MiniJSON
{
    public static class Json
    {
    }
}
