// Stand-in for UnityEngine's Sprite and Material: a sprite is only a named object; a material keeps
// the float properties set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        // Host-side: Unity builds materials from a shader; here an empty one will do.
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            floats.TryGetValue(name, out value);
            return value;
        }
    }
}
