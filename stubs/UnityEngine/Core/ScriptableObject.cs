// Stand-in for UnityEngine's ScriptableObject (a data asset; CreateInstance fills its serialized
// fields as Unity's serializer does).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Defaults(o, 0);
            return o;
        }
    }
}
