using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A card the player drags between drop areas. While dragged it sits under onDragContainer and lets
/// raycasts through, so the area under the pointer receives the drop.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform parentToReturnTo;
    public Transform placeHolderParent;
    public Transform onDragContainer;
    public DropArea currentDropArea;
    public bool isDragged;

    /// <summary>
    /// A non-interactable CanvasGroup refuses the drag; isDragged then stays false.
    /// </summary>
    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        isDragged = canvasGroup.interactable;
        if (!isDragged)
            return;

        parentToReturnTo = transform.parent;
        transform.SetParent(onDragContainer);
        canvasGroup.blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDragged)
            transform.position = eventData.position;
    }

    /// <summary>
    /// Goes under the area that took the drop, or back where the drag started.
    /// </summary>
    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (!isDragged)
            return;

        transform.SetParent(parentToReturnTo);
        GetComponent<CanvasGroup>().blocksRaycasts = true;
    }

    public virtual void SetDropArea(DropArea drop)
    {
        parentToReturnTo = drop.placeHolder;
        currentDropArea = drop;
    }
}
