// Stand-in for Unity's UnityEngine.Application (platform set by the host; Quit and OpenURL print a line).
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;

        // Set by Quit; the host ends when it sees it.
        public static bool quitRequested;

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            quitRequested = true;
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }
}
