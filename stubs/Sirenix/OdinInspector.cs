// Stand-in for Sirenix.OdinInspector's inspector attributes: markers only, as there is no
// inspector. The host calls [Button] methods itself.
using System;

namespace Sirenix.OdinInspector
{
    public class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName)
        {
        }
    }

    public class ButtonAttribute : Attribute
    {
    }

    public class ReadOnlyAttribute : Attribute
    {
    }

    public class ShowInInspectorAttribute : Attribute
    {
    }

    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, object optionalValue, bool animate)
        {
        }
    }
}
