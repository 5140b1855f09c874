// Stand-in for Unity's Animator: clips are art and not here, so it keeps parameters and the state played; the host attaches animation events to parameters, or with a null parameter to the entry state, entered when the object is enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name)
        {
            return name == state || name == "Base Layer." + state;
        }
    }

    public class Animator : Behaviour
    {
        private readonly List<(string parameter, string method, object argument)> events = new List<(string parameter, string method, object argument)>();
        [NonSerialized] private readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private string state = "";

        public void AttachEvent(string parameter, string method, object argument = null)
        {
            events.Add((parameter, method, argument));
        }

        public bool GetTrigger(string name)
        {
            return triggers.Contains(name);
        }

        public void SetTrigger(string name)
        {
            // Triggers stay set for good here, whereas Unity clears a trigger once a transition
            // consumes it.
            triggers.Add(name);
            Raise(name);
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out var value) && value;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            Raise(name);
        }

        public void SetFloat(string name, float value)
        {
            // The float is not stored and only fires the attached events, unlike Unity, which
            // keeps it for GetFloat and transitions.
            Raise(name);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
        }

        private void OnEnable()
        {
            Raise(null);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }

        public void Update(float deltaTime)
        {
        }

        private void Raise(string parameter)
        {
            foreach (var e in events.ToArray())
            {
                if (e.parameter == parameter)
                {
                    gameObject.Message(e.method, e.argument);
                }
            }
        }
    }
}
