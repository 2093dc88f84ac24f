// Stand-in for Unity's Animator and StateMachineBehaviour (engine, not rebuilt): the scene gives each animator its
// states (name, length, the animation events sent when the state ends, the behaviours whose OnStateExit runs then) and
// a default state played when the object is enabled; a state runs on scaled or unscaled time.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public struct AnimatorStateInfo
    {
        public string name;
        public float length;
    }

    public class StateMachineBehaviour
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        class State
        {
            public string name;
            public float length;
            public string[] events;
            public StateMachineBehaviour[] behaviours;
        }

        readonly List<State> states = new List<State>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        State current;
        float stateTime;
        bool ended;
        public string defaultState;
        public AnimatorUpdateMode updateMode { get; set; }

        public void AddState(string name, float length, string[] events = null, params StateMachineBehaviour[] behaviours) =>
            states.Add(new State { name = name, length = length, events = events ?? new string[0], behaviours = behaviours });

        public string currentState => current?.name;

        public void Play(string stateName)
        {
            State s = states.Find(x => x.name == stateName);
            if (s == null) { Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName); return; }
            current = s;
            stateTime = 0f;
            ended = false;
        }

        public void SetBool(string name, bool value) => bools[name] = value;

        void OnEnable()
        {
            if (defaultState != null) Play(defaultState);
        }

        internal void Step()
        {
            if (current == null || ended) return;
            stateTime += updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            if (stateTime < current.length) return;
            ended = true;
            State s = current;
            foreach (string e in s.events) gameObject.SendMessage(e);
            var info = new AnimatorStateInfo { name = s.name, length = s.length };
            foreach (StateMachineBehaviour b in s.behaviours) b.OnStateExit(this, info, 0);
        }
    }
}
