// Stand-in for UnityEngine.Serialization, which the scripts only import: one placeholder so the
// namespace exists.
using System;

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
