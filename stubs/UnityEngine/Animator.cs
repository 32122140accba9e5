// Stand-in for UnityEngine's Animator: plays nothing, records the triggers and bools it is given.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Host-side: every trigger set, in order, and the last value of each bool.
        public List<string> triggers { get; } = new List<string>();
        public Dictionary<string, bool> bools { get; } = new Dictionary<string, bool>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            bools.TryGetValue(name, out value);
            return value;
        }
    }
}
