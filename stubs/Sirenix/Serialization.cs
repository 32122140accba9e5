// Stand-in for Sirenix.Serialization, which the scripts only import: one placeholder so the
// namespace exists.
using System;

namespace Sirenix.Serialization
{
    public class OdinSerializeAttribute : Attribute
    {
    }
}
