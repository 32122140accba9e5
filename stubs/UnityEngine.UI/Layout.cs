// Stand-in for UnityEngine.UI's LayoutElement and LayoutUtility. As in Unity, a LayoutElement's
// preferredHeight (when not negative) wins over what a Text asks for.

namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        public float preferredHeight = -1f;
    }

    public static class LayoutUtility
    {
        public static float GetPreferredHeight(RectTransform rect)
        {
            LayoutElement element = rect.GetComponent<LayoutElement>();
            if (element != null && element.preferredHeight >= 0f)
                return element.preferredHeight;
            Text text = rect.GetComponent<Text>();
            return text != null ? text.preferredHeight : 0f;
        }
    }
}
