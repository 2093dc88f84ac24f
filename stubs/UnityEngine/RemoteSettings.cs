// Stand-in for Unity's UnityEngine.RemoteSettings (no remote values here: defaults are answered).
namespace UnityEngine
{
    public static class RemoteSettings
    {
        public static float GetFloat(string key, float defaultValue) => defaultValue;
    }
}
