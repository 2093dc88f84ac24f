// Stand-in for the Facebook SDK example scene's LogView (sample log panel, not rebuilt).
using UnityEngine;

namespace Facebook.Unity.Example
{
    public static class LogView
    {
        public static void AddLog(string log)
        {
            Debug.Log("Log: " + log);
        }
    }
}
