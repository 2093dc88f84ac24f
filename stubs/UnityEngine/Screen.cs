// Stand-in for Unity's UnityEngine.Screen (size and safe area set by the host).
namespace UnityEngine
{
    public static class Screen
    {
        static Rect? m_SafeArea;

        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;

        // The whole screen unless the host sets a safe area.
        public static Rect safeArea
        {
            get => m_SafeArea ?? new Rect(0f, 0f, width, height);
            set => m_SafeArea = value;
        }
    }
}
