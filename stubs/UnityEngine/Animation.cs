// Stand-in for Unity's Animator (states with a length, the state each one goes on to, trigger
// transitions and StateMachineBehaviour.OnStateExit) and the legacy Animation with clip events.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        public AnimatorStateInfo(string state) { this.state = state; }

        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        class State
        {
            public float length;
            public string next;
            public StateMachineBehaviour[] behaviours;
        }

        Dictionary<string, State> states = new Dictionary<string, State>();
        Dictionary<string, string> transitions = new Dictionary<string, string>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string firstState;
        string current;
        float timeInState;
        bool stopped;

        /// <summary>What an animator controller asset holds: a state, its length in seconds, the
        /// state it goes to when that length is over (or none) and its behaviours.</summary>
        public void AddState(string name, float length, string next, params StateMachineBehaviour[] behaviours)
        {
            if (firstState == null)
                firstState = name;
            states[name] = new State { length = length, next = next, behaviours = behaviours };
        }

        public void AddTransition(string trigger, string target)
        {
            transitions[trigger] = target;
        }

        internal override void ResetEngineState()
        {
            base.ResetEngineState();
            bools = new Dictionary<string, bool>();
            current = null;
            stopped = false;
        }

        internal override void EngineEnable()
        {
            stopped = false;
            current = firstState;
            timeInState = 0;
        }

        public void Play(string state)
        {
            stopped = false;
            if (states.ContainsKey(state))
                Enter(state);
            else
            {
                current = state;
                timeInState = 0;
            }
        }

        public void SetTrigger(string trigger)
        {
            // A trigger with no transition, or one sent while stopped, is lost at once, while
            // Unity's Animator keeps a trigger set until a transition consumes it or ResetTrigger
            // clears it.
            if (live && !stopped && transitions.TryGetValue(trigger, out string target))
                Enter(target);
        }

        public void SetBool(string name, bool value)
        {
            // Bools are only stored here and no transition reads them, whereas Unity's Animator
            // can use parameters as transition conditions.
            bools[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // layerIndex is ignored because only one layer is kept.
            return new AnimatorStateInfo(current);
        }

        public void Stop()
        {
            stopped = true;
        }

        void Enter(string state)
        {
            string old = current;
            current = state;
            timeInState = 0;
            if (old != null && states.TryGetValue(old, out State s))
                foreach (StateMachineBehaviour b in s.behaviours)
                    b.OnStateExit(this, new AnimatorStateInfo(old), 0);
        }

        internal void Tick(float dt)
        {
            if (stopped || current == null || !states.TryGetValue(current, out State s) || s.next == null)
                return;
            timeInState += dt;
            if (timeInState >= s.length)
                Enter(s.next);
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];

        public void AddEvent(AnimationEvent e)
        {
            events = events.Concat(new[] { e }).OrderBy(x => x.time).ToArray();
        }
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        AnimationClip playing;
        float time;
        int fired;

        internal override void ResetEngineState()
        {
            base.ResetEngineState();
            clips = new Dictionary<string, AnimationClip>(clips);
            playing = null;
        }

        public AnimationClip GetClip(string name)
        {
            return clips.TryGetValue(name, out AnimationClip clip) ? clip : null;
        }

        public void AddClip(AnimationClip clip, string name)
        {
            clips[name] = clip;
        }

        public bool Play(string name)
        {
            playing = GetClip(name);
            time = 0;
            fired = 0;
            return playing != null;
        }

        internal void Tick(float dt)
        {
            if (playing == null)
                return;
            time += dt;
            AnimationClip clip = playing;
            while (playing == clip && fired < clip.events.Length && clip.events[fired].time <= time + 1e-4f)
                gameObject.SendMessage(clip.events[fired++].functionName);
            if (playing == clip && time >= clip.length)
                playing = null;
        }
    }
}
