// Stand-in for Unity's UnityEngine.Input (engine, not rebuilt): mouse button 0, keys and GUI clicks, set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        // Host side: button 0 went down / is held / went up in this frame, and the GUI label clicked in it.
        public static bool mouseDown, mouseHeld, mouseUp;
        public static string clickedLabel;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key); else keys.Remove(key);
        }

        internal static void EndFrame()
        {
            mouseDown = mouseUp = false;
            clickedLabel = null;
        }

        internal static void Reset()
        {
            EndFrame();
            mouseHeld = false;
            mousePosition = Vector3.zero;
            keys.Clear();
        }
    }
}
