// Stand-in for Unity's coroutine types (engine, not rebuilt): Coroutine, WaitForSeconds (scaled), WaitForSecondsRealtime.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly IEnumerator routine;
        internal bool done;
        float resumeTime;
        bool realtime;

        internal Coroutine(IEnumerator routine) { this.routine = routine; }

        // Runs the routine up to its next yield once what it waits for has passed.
        internal void Step()
        {
            if (done) return;
            if ((realtime ? Time.unscaledTime : Time.time) < resumeTime) return;
            resumeTime = 0f;
            if (!routine.MoveNext()) { done = true; return; }
            switch (routine.Current)
            {
                case WaitForSeconds w: realtime = false; resumeTime = Time.time + w.seconds; break;
                case WaitForSecondsRealtime r: realtime = true; resumeTime = Time.unscaledTime + r.seconds; break;
            }
        }
    }
}
