// Stand-in for UnityEngine.UI's Selectable, Button and ColorBlock. There is no input: the host
// clicks with OnPointerClick, which only acts on an active, enabled, interactable control that no
// CanvasGroup on it or above it makes non-interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color disabledColor;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = Color.white,
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
        };

        protected bool IsClickable()
        {
            if (!interactable || !isActiveAndEnabled)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                    return false;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsClickable())
                onClick.Invoke();
        }
    }
}
