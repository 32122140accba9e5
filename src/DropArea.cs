/*
 * Receives Draggable cards. When the pointer enters during a drag, it tells the card where a drop
 * would put it. On a drop, it hands itself to the card and raises onDropEvent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// A target for Draggable cards: a dropped card goes under placeHolder.
/// </summary>
public class DropArea : MonoBehaviour, IPointerEnterHandler, IDropHandler
{
    public Transform placeHolder;
    public UnityEvent onDropEvent;

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
            return;

        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null)
        {
            if (placeHolder == null)
            {
                // With no placeHolder set, the area itself becomes the placeholder and keeps it
                // from then on.
                placeHolder = transform;
            }
            d.placeHolderParent = placeHolder;
        }
    }

    public virtual void OnDrop(PointerEventData eventData)
    {
        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
        if (d != null)
        {
            // SetDropArea sets the card's parentToReturnTo to placeHolder, so OnEndDrag puts the
            // card there.
            d.SetDropArea(this);
            onDropEvent.Invoke();
        }
    }
}
