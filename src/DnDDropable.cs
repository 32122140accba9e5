/*
 * A quiz drop area that shows its category's label and image and keeps the list of draggables it
 * currently holds, which DnDController reads during validation. OnDrop accepts a dragged item,
 * records it and, when a controller is linked, enables validation. SetDraggable adds an item only
 * if it is absent, and RemoveCurrentDraggable drops it when it leaves.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class DnDDropable : DropArea
{
    public Text dropText;
    public Image dropImage;
    public DnDController controller;
    public DnDController.Category category;

    public List<DnDDraggable> currentDragables = new List<DnDDraggable>();

    /// <summary>
    /// Fills the label from a category set in the Inspector; Set repeats this, and also handles the
    /// image, for categories assigned at runtime.
    /// </summary>
    void Awake()
    {
        if(dropText)
        {
            if(!string.IsNullOrEmpty(category.dropText))
            {
                dropText.text = TextManager.GetValue(category.dropText);
            }
            else
            {
                dropText.gameObject.SetActive(false);
            }
        }
    }

    internal void Set(DnDController.Category category)
    {
        this.category = category;
        if(dropText)
        {
            if(!string.IsNullOrEmpty(category.dropText))
            {
                dropText.text = TextManager.GetValue(category.dropText);
            }
            else
            {
                dropText.gameObject.SetActive(false);
            }
        }

        if(dropImage)
        {
            if(category.dropSprite)
            {
                dropImage.sprite = category.dropSprite;
            }
            else
            {
                dropImage.gameObject.SetActive(false);
            }
        }
    }

    public void RemoveCurrentDraggable(DnDDraggable draggable)
    {
        if(currentDragables.Contains(draggable))
        {
            currentDragables.Remove(draggable);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        // A hover with nothing being dragged changes nothing.
        if(eventData.pointerDrag == null)
            return;

        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();

        if(d != null)
        {
            // Without a placeHolder, the area's own transform is used, and the dragged item is
            // pointed at it.
            if(placeHolder == null)
            {
                placeHolder = transform;
            }

            d.placeHolderParent = placeHolder;
        }
    }

    internal void SetDraggable(DnDDraggable dnDDraggable)
    {
        if(!currentDragables.Contains(dnDDraggable))
        {
            currentDragables.Add(dnDDraggable);
        }
    }

    public override void OnDrop(PointerEventData eventData)
    {
        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();

        if(d != null)
        {
            d.SetDropArea(this);

            // The cast requires the dragged item to be a DnDDraggable; unlike SetDraggable, this
            // adds without checking for a repeat.
            currentDragables.Add((DnDDraggable)d);

            // Only areas with a controller, which DnDController.Awake sets on category areas,
            // enable validation when something is dropped on them.
            if(controller != null)
            {
                controller.HasDropped();
            }

            onDropEvent.Invoke();
        }

    }
}
