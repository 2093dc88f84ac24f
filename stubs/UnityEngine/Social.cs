// Stand-in for Unity's Social API (platform sign-in and leaderboards, not rebuilt): sign-in fails, scores are only logged.
using System;

namespace UnityEngine
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social: score " + score + " for " + board + " not sent (not signed in)");
            callback(false);
        }

        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: sign-in not available");
                callback(false);
            }
        }
    }
}
